/*
 * Fetches one fixed GameSet object from Parse, stores its Set1–Set3 integers and sets GetOK on
 * success. On failure it logs the user out and rechecks the current user. Either way it then runs
 * UpdataSignin, which increments the logged-in user's "signin" counter at most once per stored day
 * and once per session.
 */
using UnityEngine;
using System.Collections;

using System;
using Parse;

public class ParseGameSetting : UnitySingletonG<ParseGameSetting>
{
		public bool GetOK;

		public int Set1;
		public int Set2;
		public int Set3;

		public bool Signed;

		/// <summary>
		/// A coroutine, so it must be started with StartCoroutine; it polls the query every 0.3 s.
		/// </summary>
		public IEnumerator GetGameSetting()
		{
				
				var query = ParseObject.GetQuery("GameSet");
				
				var task = query.GetAsync("kgj3KbS9Ry");
				while (!task.IsCompleted)
				{
						yield return new WaitForSeconds (0.3f);
				}
				
				//若失敗則會拋出Exception
				if (task.IsCanceled || task.IsFaulted)
				{
						Debug.Log ("IsFaulted");
						Debug.Log (task.Exception);

						// On failure the session is cleared and CheckNowUser is called with an
						// empty callback, so its result is ignored.
						UnitySingletonG<Tool_Parse>.Instance.LogOut();

						UnitySingletonG<Tool_Parse>.Instance.CheckNowUser(delegate (bool a){



						});

				}
				else
				{
						// GetOK and Set1–Set3 change only on success; after a failure they keep
						// their earlier values.
						GetOK = true;
						ParseObject po = task.Result;

						Set1 = po.Get<int>("Set1");
						Set2 = po.Get<int>("Set2");
						Set3 = po.Get<int>("Set3");
						
						
				}

				UpdataSignin ();
		}

		public void UpdataSignin()
		{
				if (ParseUser.CurrentUser != null) {
						if (!Signed) 
						{
								DateTime Now = DateTime.Now;
								
								// Only the day of the month is compared, for example 5 for any
								// 5th, against the value saved under "Signin_day"; -1 means no day
								// has been saved yet.
								int getD = Now.Date.Day;
								
								if(getD!=PlayerPrefs.GetInt("Signin_day",-1))
								{//不是今日登入, 做訊息更新
										
										PlayerPrefs.SetInt("Signin_day",getD);
										
										
										
										ParseUser.CurrentUser.Increment ("signin", 1);
										
										// The save is started without waiting, and its outcome is
										// not checked here.
										ParseUser.CurrentUser.SaveAsync ();

										Debug.Log ("Signed");
										
								}
								
								// Set even when the day already matched, so later calls in this
								// session skip the check. With no current user it stays false, so
								// a later call can still count the sign-in.
								Signed = true;
						} 
				} 
				else 
				{
						Debug.Log ("NO Signed");
				
				}
		}
}
