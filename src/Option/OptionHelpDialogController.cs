/*
 * Replaces the base Initialize. It first loads the headlines through
 * OptionServerManager.GetHelpText, then assigns datas and starts the accordion build.
 */
using System.Collections;
using UnityEngine;
using System.Linq;
using System;
using UniRx;
using System.Collections.Generic;

namespace Option
{
    public class OptionHelpDialogController : OptionAccordionMenuScrollView<OptionAccordionMenuHeadLineData>
    {
        public new IEnumerator Initialize()
        {
            yield return OptionServerManager.GetHelpText()
                    .StartAsCoroutine(result => {
                        this.datas = result;
                        // The build runs as a separate coroutine, so this Initialize ends once the
                        // data loads, not once the rows exist.
                        Observable.FromCoroutine(() => base.Initialize(), false).Take (1).Subscribe ().AddTo (this);
                    });
        }
    }
}
