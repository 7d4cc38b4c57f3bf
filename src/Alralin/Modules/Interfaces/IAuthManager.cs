/*
 * Login, register and logout, each finishing through an Action<Exception> callback, plus a
 * synchronous IsDataReady check.
 */
using System;

namespace Alralin.Modules.Interfaces
{
    public interface IAuthManager
    {
        bool IsDataReady();
        void Login(string username, string password, Action<Exception> callback);
        void Register(string password, Action<Exception> callback);
        void Logout(Action<Exception> callback);
    }
}
