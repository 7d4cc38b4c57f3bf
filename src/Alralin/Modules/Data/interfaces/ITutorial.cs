/*
 * Tutorial progress (reward received, skipped, last completed step) with CompleteStep and Skip,
 * which each finish through a callback.
 */
using System;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces
{
    public interface ITutorial
    {
        bool ReceivedReward { get; }
        bool HasSkipped { get; }
        Int32 LastCompletedStep { get; }
        void CompleteStep(int stepId, Action<ITutorialComplete, Exception> callback);
        void Skip(Action<Exception> callback);
    }
}
