/*
 * Chains three account flows and reports the first failure to the caller's callback. The normal
 * flow uses Register and Login. The dorbetor flow repeats those two calls on a fresh account, then
 * runs cleanup, two DorbetorLogin calls and a DorbetorTakeover. The debug flow uses TestRegister
 * and TestLogin. After all three succeed, a coroutine waits for AuthManager data and then runs a
 * set-and-verify chain on the user's profile through UserDataManager.
 */
using System;
using System.Collections;

using UnityEngine;

using Dortario.Utils.Logger;
using Dortario.Utils;

using Alralin.Modules;
using Alralin.Modules.Managers;

namespace Alralin.Modules.Tests {

    /// <summary>
    /// Runs three auth tests in sequence: normal, dorbetor and debug. It stops at the first error
    /// and passes it to callback; on full success it passes null.
    /// </summary>
    public class TestAuth {

        public TestAuth(Action<System.Exception> callback) {
            // Each flow starts only inside the previous flow's success branch, so a failure is
            // logged and ends the chain. For example, a normal-login error means the dorbetor and
            // debug flows never run.
            TestNormalAuth(delegate (Exception error) {
                if (error != null) {
                    Log.Error(error);
                    callback(error);
                } else {
                    TestDorbetorLoginAuth(delegate (Exception dorbetorError) {
                        if (dorbetorError != null) {
                            Log.Error(dorbetorError);
                            callback(dorbetorError);
                        } else {
                            TestDebugAuth(delegate (Exception debugError) {
                                if (debugError != null) {
                                    Log.Error(debugError);
                                    callback(debugError);
                                } else {
                                    Log.Info("[Auth] Test Complete !!!");
                                    // GameReady is handed to Task and callback(null) follows at
                                    // once, so the caller's success result does not cover the
                                    // profile checks. Those checks throw inside UserDataReady
                                    // instead of going through callback.
                                    new Task(GameReady());
                                    callback(null);
                                }
                            });
                        }
                    });
                }
            });
        }

        private IEnumerator GameReady() {
            // Yields null each step until IsDataReady reports true; if it never does,
            // UserDataReady never runs.
            while (!AuthManager.Instance.IsDataReady ()) {
                yield return null;
            }
            Log.Info("Module Ready !");
            UserDataReady ();
        }

        private void TestNormalAuth(Action<Exception> callback) {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so the suffix
            // is 1 to 9998, e.g. "testPassword42".
            string userPass = "testPassword" + UnityEngine.Random.Range (1, 9999);

            AuthManager.Instance.Register(userPass, delegate (Exception error) {
                if (error != null) {
                    callback(error);
                } else {
                    Log.Info("[User] Register -> OK ! " + GameSettings.UserId);
					// Login reads the id and password from GameSettings, not the local userPass,
					// so it uses whatever values GameSettings holds after Register succeeds.
					AuthManager.Instance.Login(GameSettings.UserId, GameSettings.UserPass, delegate (Exception errorLogin)
					{
						if (errorLogin != null) {
							callback(errorLogin);
						} else {
							Log.Info("[User] Login -> OK ! " + GameSettings.UserId);
							callback(null);
						}
					});
                }
            });
        }

        private void TestDebugAuth(Action<Exception> callback) {
            var userPass = "testPassword" + UnityEngine.Random.Range(1, 9999);
            // Same two-step shape as TestNormalAuth, but through TestRegister and TestLogin.
            AuthManager.Instance.TestRegister(userPass, delegate (Exception error) {
                if (error != null) {
                    callback(error);
                } else {
                    Log.Info(string.Format("[User] TestRegister -> OK ! {0}", GameSettings.UserId));
					AuthManager.Instance.TestLogin(GameSettings.UserId, GameSettings.UserPass, delegate (Exception errorLogin)
					{
						if (errorLogin != null) {
							callback(errorLogin);
						} else {
							Log.Info(string.Format("[User] TestLogin -> OK ! {0}", GameSettings.UserId));
							callback(null);
						}
					});
                }
            });
        }

        private void TestDorbetorLoginAuth(Action<Exception> callback) {
            string userPass = "testPassword" + UnityEngine.Random.Range (1, 9999);

            // Registers and logs in a separate fresh account before any dorbetor call, so a normal
            // auth error here is reported before any dorbetor step runs.
            AuthManager.Instance.Register(userPass, delegate (Exception error) {
                if (error != null) {
                    callback(error);
                } else {
                    Log.Info ("[User] Register -> OK ! " + GameSettings.UserId);
                    AuthManager.Instance.Login(GameSettings.UserId, GameSettings.UserPass, delegate (Exception errorLogin) {
                        if (errorLogin != null) {
                            callback(errorLogin);
                        } else {
                            Log.Info("[User] Login -> OK ! " + GameSettings.UserId);

                            string dorbetorUser = string.Empty;
                            string dorbetorPassword = string.Empty;
                            bool check = true;

                            // Both dorbetor credentials must be non-empty. Otherwise the callback
                            // gets an exception and no dorbetor call is made.
                            if (string.IsNullOrEmpty(dorbetorUser) || string.IsNullOrEmpty(dorbetorPassword)) {
                                callback(new Exception("Please insert dorbetor user and password before running this test"));
                                return;
                            }
                            // Cleanup runs before the logins, and each following step starts only
                            // after the previous one reports no error.
                            AuthManager.Instance.TestDorbetorCleanup(dorbetorUser, dorbetorPassword, delegate(Exception cleanUpError) {
                                if (cleanUpError != null) {
                                    callback(cleanUpError);
                                } else {
                                    AuthManager.Instance.DorbetorLogin(dorbetorUser, dorbetorPassword, check, "iOS", 
                                        delegate(Exception dorbetorLoginError) {
                                            if (dorbetorLoginError != null) {
                                                callback(dorbetorLoginError);
                                            } else {
                                                // check is captured by the enclosing closures.
                                                // Setting it to false here makes the second
                                                // DorbetorLogin pass false, while the first passed
                                                // true.
                                                check = false;
                                                AuthManager.Instance.DorbetorLogin(dorbetorUser, dorbetorPassword, check, "iOS", 
                                                    delegate(Exception dorbetorLoginError2) {
                                                        if (dorbetorLoginError2 != null) {
                                                            callback(dorbetorLoginError2);
                                                        } else {
															// The takeover needs the dorbetor key that the logins
															// should have set on the user.
															if(!UserDataManager.Instance.User.HasDorbetorKey) {
																callback(new Exception("Dorbetor key was not set"));
																return;
															}
													
														    // The userId from the takeover is only logged; on
														    // success the callback still receives null.
														    AuthManager.Instance.DorbetorTakeover(
															    dorbetorUser, 
															    dorbetorPassword, 
															    "TUNA", 
															    "iOS",
															    delegate(string userId, Exception takeOverException) {
																    if(takeOverException != null) {
																	    callback(takeOverException);
																    } else {
																	    Log.Warning("Take over ok: " + userId);
																	    callback(null);
																    }
														    });
                                                        }
                                                });
                                            }
                                });
                            }
                            });
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Each profile setter's callback first checks for an error, then rereads the field from
        /// UserDataManager to confirm the change, and only then starts the next setter. An error or
        /// a mismatch is thrown inside the callback rather than passed on.
        /// </summary>
        private void UserDataReady() {
            Log.Info ("[User] UserData -> Loaded : " + UserDataManager.Instance.User);

            UserDataManager.Instance.User.SetName ("newUserName", delegate(Exception renameError) {
                if (renameError != null) {
                    throw renameError;
                }
                if (UserDataManager.Instance.User.Name != "newUserName") {
                    throw new Exception("Can't change user name: " + UserDataManager.Instance.User.Name);
                }

                Log.Info ("[User] UserData -> Rename OK !");
                UserDataManager.Instance.User.SetDescription ("newUserDescription", delegate(Exception descriptionError) {
                    if (descriptionError != null) {
                        throw descriptionError;
                    }
                    if (UserDataManager.Instance.User.Description != "newUserDescription") {
                        throw new Exception("Can't change user description: " + UserDataManager.Instance.User.Description);
                    }

                    Log.Info ("[User] UserData -> Change Description OK !");
                    // The expected value is parsed by the same call on both sides, so the
                    // comparison checks that the stored value matches what was sent.
                    UserDataManager.Instance.User.SetDateOfBirth (DateTime.Parse("02/01/1985"), delegate(Exception dateOfBirthError) {
                        if (dateOfBirthError != null) {
                            throw dateOfBirthError;
                        }
                        if (UserDataManager.Instance.User.DateOfBirth != DateTime.Parse("02/01/1985")) {
                            throw new Exception("Can't change user date of birth: " + UserDataManager.Instance.User.DateOfBirth);
                        }

                        Log.Info ("[User] UserData -> Change Date of birth OK !");
                        UserDataManager.Instance.User.SetAvatarId (1, delegate(Exception avatarError) {
                            if (avatarError != null) {
                                throw avatarError;
                            }
                            if (UserDataManager.Instance.User.AvatarId != 1) {
                                throw new Exception("Can't change user avatar id: " + UserDataManager.Instance.User.AvatarId);
                            }

                            Log.Info ("[User] UserData -> Change Avatar id Ok !");
                            // The chain ends by requiring all three battle-record properties to be
                            // non-null; only the null case is checked, not their contents.
                            if (UserDataManager.Instance.UserStats.TotalBattleRecord == null ||
                                UserDataManager.Instance.UserStats.LatestBattleRecord == null ||
                                UserDataManager.Instance.UserStats.BattleLogs == null) {
                                throw new Exception("Battle logs seems not accessible");
                            }
                        });
                    });
                });
            });
        }
    }
}
