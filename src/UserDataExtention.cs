/*
 * Extension methods that turn OtherUserData's stored strings into typed values. Any
 * ArgumentException raised while parsing is thrown again as a UnityException whose text carries
 * the original message and stack trace.
 */
using System;

public static class UserDataExtention {

    /// <summary>
    /// 状態を取得
    /// </summary>
    public static OtherUserData.UserState GetState(this OtherUserData data) {
        try {
            // An unknown name throws an ArgumentException. A null state throws an
            // ArgumentNullException, which is a subclass, so both are rethrown as UnityException.
            return (OtherUserData.UserState)Enum.Parse(typeof(OtherUserData.UserState), data.State);
        } catch (ArgumentException e) {
            throw new UnityEngine.UnityException(string.Format("{0}\n{1}", e.Message, e.StackTrace));
        }
    }

    /// <summary>
    /// 最終ログイン日時を取得
    /// </summary>
    public static DateTime GetLastLoginDate(this OtherUserData data) {
        try {
            // A null date string throws an ArgumentNullException, which is caught and rethrown.
            // Badly formed text throws a FormatException, which is not an ArgumentException and
            // passes through unchanged.
            return DateTime.Parse(data.LastLoginDate);
        } catch (ArgumentException e) {
            throw new UnityEngine.UnityException(string.Format("{0}\n{1}", e.Message, e.StackTrace));
        }
    }
}
