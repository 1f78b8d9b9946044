/*
 * Shows an account-creation choice panel and reports the user's pick to a callback supplied by the
 * caller: 1 for anonymous creation, 2 for creation that also opens UI_Parse_UserTool. Status moves
 * from Show to wait to Close across a 0.5-second fade. Close acts only from Show, so repeated
 * clicks during the fade are ignored.
 */
using UnityEngine;
using System.Collections;

public class UI_ParseAccountCreation : MonoBehaviour {
	static UI_ParseAccountCreation instance;
	public static UI_ParseAccountCreation Instance {
		get {
			if(instance == null)
			{
				instance = FindObjectOfType<UI_ParseAccountCreation>();
			}

			return instance;
		}
	}


	[SerializeField] Tool_iTween Obj;
	private System.Action<int> CloseCallback;


	Status status = Status.Close;

	enum Status 
	{
		wait,
		Show,
		Close,
	}



	void Awake()
	{
		instance = this;
	}


	/// <summary>
	/// Show the panel
	/// </summary>
	public void Show(System.Action<int> callback)
	{
		CloseCallback = callback;
		status = Status.Show;
		Obj.gameObject.SetActive(true);
	}

	/// <summary>
	/// Close the panel
	/// </summary>
	public void Close()
	{
		if(status == Status.Show)
		{
			ComSEPlayer.Instance.Play_Click();
			StartCoroutine(_Close());
		}
	}



	IEnumerator _Close()
	{
		status = Status.wait;
		Obj.ColorOut(0.5f);
		yield return new WaitForSeconds(0.5f);
		status = Status.Close;
	}

	/// <summary>
	/// (匿名)創建帳號 Click事件
	/// </summary>
	public void OnAutoCreationAccount()
	{
		// Show must have run first, since CloseCallback is invoked without a check and is called
		// even when Close did nothing.
		Close();
		CloseCallback(1);
	}

	/// <summary>
	/// 創建帳號 Click事件
	/// </summary>
	public void OnCreationAccount()
	{
		Close();
		CloseCallback(2);
		UI_Parse_UserTool.Instance.Show();
	}
}
