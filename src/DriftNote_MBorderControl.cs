/*
 * Shows and hides up to five middle borders on a timed schedule during play. Start hides them all
 * in Hide mode; otherwise StartSet reads the level's counts and interval. Update then steps the
 * schedule each time Main.PhaseTimer passes the next multiple of switchTime. At first the number
 * of shown borders grows. Later the shown set is reshuffled, and the schedule alternates between
 * closing all borders and showing the maximum. Static StageData events pause and resume the
 * tweens, restart the schedule on retry, and close the borders at game end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DriftNote_MBorderControl : MonoBehaviour
{
	public enum ShowMode
	{
		RandomShow,
		Show,
		Hide
	}

	private Main_MusicGame01 Main;

	public Tool_iTweenSet[] M_Borders;

	public ShowMode MyShowMode;

	private int NowNumber;

	private int LimitNumber;

	private int MaxNumber;

	/// <summary>
	/// These are the indices of the borders to show; together with RBordersID, the pool not yet
	/// chosen, they divide the indices 0 to 4.
	/// </summary>
	private List<int> OnBordersID = new List<int>();

	private List<int> RBordersID;

	/// <summary>
	/// This is the number of Main.PhaseTimer seconds between switches; switch n fires once the
	/// timer exceeds n times this value.
	/// </summary>
	private float switchTime = 15f;

	private int switchCount = 1;

	/// <summary>
	/// The events are static, so unsubscribing in OnDisable stops them from calling into a disabled
	/// component.
	/// </summary>
	private void OnEnable()
	{
		StageData.PauseEvent += OnPauseEvent;
		StageData.ResumeEvent += OnResumeEvent;
		StageData.RetryEvent += OnRetryEvent;
		StageData.GameEndEvent += OnGameEndEvent;
	}

	private void OnDisable()
	{
		StageData.PauseEvent -= OnPauseEvent;
		StageData.ResumeEvent -= OnResumeEvent;
		StageData.RetryEvent -= OnRetryEvent;
		StageData.GameEndEvent -= OnGameEndEvent;
	}

	private void Start()
	{
		Main = Object.FindObjectOfType<Main_MusicGame01>();
		if (MyShowMode == ShowMode.Hide)
		{
			for (int i = 0; i < M_Borders.Length; i++)
			{
				M_Borders[i].gameObject.SetActive(value: false);
			}
		}
		else
		{
			StartSet();
		}
	}

	private void StartSet()
	{
		for (int i = 0; i < M_Borders.Length; i++)
		{
			M_Borders[i].gameObject.SetActive(value: false);
		}
		// Levels 0 to 4 restart with no borders chosen; other values keep the previous counts.
		switchCount = 1;
		switch (GameDate.SceneModeLv)
		{
		case 0:
			NowNumber = 0;
			LimitNumber = 2;
			MaxNumber = 3;
			switchTime = 15f;
			break;
		case 1:
			NowNumber = 0;
			LimitNumber = 3;
			MaxNumber = 4;
			switchTime = 15f;
			break;
		case 2:
			NowNumber = 0;
			LimitNumber = 3;
			MaxNumber = 4;
			switchTime = 10f;
			break;
		case 3:
			NowNumber = 0;
			LimitNumber = 4;
			MaxNumber = 5;
			switchTime = 10f;
			break;
		case 4:
			NowNumber = 0;
			LimitNumber = 4;
			MaxNumber = 5;
			switchTime = 8f;
			break;
		}
		OnBordersReset();
	}

	private void OnBordersReset()
	{
		OnBordersID.Clear();
		RBordersID = new List<int>
		{
			0,
			1,
			2,
			3,
			4
		};
		// Draws NowNumber different indices at random without putting them back; after StartSet,
		// NowNumber is 0, so none are drawn.
		for (int i = 0; i < NowNumber; i++)
		{
			if (RBordersID.Count > 0)
			{
				int index = Random.Range(0, RBordersID.Count);
				OnBordersID.Add(RBordersID[index]);
				RBordersID.RemoveAt(index);
			}
		}
		M_BordersShow();
	}

	/// <summary>
	/// If the count grows and no close is forced, it adds nowNumber minus orgNumber random borders.
	/// Otherwise, when nowNumber is below five, it closes all borders, waits one second, and
	/// refills from the borders that were off, topping up at random. With five or more, it shows
	/// all of them.
	/// </summary>
	private IEnumerator M_BordersSet(int nowNumber, int orgNumber, bool UseClose)
	{
		if (nowNumber > orgNumber && !UseClose)
		{
			int i = orgNumber;
            for (; i < nowNumber; i++)
            {
                if (RBordersID.Count > 0)
                {
                    int index = Random.Range(0, RBordersID.Count);
                    OnBordersID.Add(RBordersID[index]);
                    RBordersID.RemoveAt(index);
                }
            }
        }
		else if (nowNumber < 5)
		{
			StartCoroutine(M_BordersClose());
			yield return new WaitForSeconds(1f);
			OnBordersID.Clear();
			int j = 0;
            for (; j < RBordersID.Count; j++)
            {
                OnBordersID.Add(RBordersID[j]);
                if (OnBordersID.Count >= nowNumber)
                {
                    break;
                }
            }
            RBordersID = new List<int>
            {
                0,
                1,
                2,
                3,
                4
            };
            int k = 0;
            for (; k < OnBordersID.Count; k++)
            {
                RBordersID.Remove(OnBordersID[k]);
            }
            int l = OnBordersID.Count;
            for (; l < nowNumber; l++)
			{
				if (RBordersID.Count > 0)
				{
					int index = Random.Range(0, RBordersID.Count);
					OnBordersID.Add(RBordersID[index]);
					RBordersID.RemoveAt(index);
				}
			}
		}
		else
		{
			RBordersID.Clear();
			OnBordersID = new List<int>
			{
				0,
				1,
				2,
				3,
				4
			};
		}
		M_BordersShow();
	}

	private void M_BordersShow()
	{
		for (int i = 0; i < OnBordersID.Count; i++)
		{
			// The IDs run from 0 to 4, so M_Borders needs at least five entries.
			if (!M_Borders[OnBordersID[i]].gameObject.activeSelf)
			{
				M_Borders[OnBordersID[i]].gameObject.SetActive(value: true);
			}
		}
	}

	private IEnumerator M_BordersClose()
	{
		// Shrinks each active border to zero over 0.5 seconds, then turns it off; OnBordersID is
		// left unchanged.
		for (int i = 0; i < M_Borders.Length; i++)
		{
			if (M_Borders[i].gameObject.activeSelf)
			{
				M_Borders[i].ScaleTo(Scale_isValue: false, new Vector3(0f, 0f, 0f), 0.5f);
			}
		}
		yield return new WaitForSeconds(0.5f);
		for (int j = 0; j < M_Borders.Length; j++)
		{
            if (M_Borders[j].gameObject.activeSelf)
            {
                M_Borders[j].gameObject.SetActive(value: false);
            }
        }
	}

	private void Update()
	{
		if (GameDate.Pause || MyShowMode != ShowMode.RandomShow || GameDate.StageStatu != GameDate.StageStatus.Playing || !(Main.PhaseTimer > (float)switchCount * switchTime))
		{
			return;
		}
		int orgNumber = NowNumber;
		// At level 0 (15 s, limit 2, max 3): after 15 s NowNumber becomes 1 but no border is
		// shown. After 30 s it becomes 2 and one border appears. At 45, 60 and 75 s it stays at 2
		// and two fresh borders replace the shown set. From 90 s, even switches close all borders
		// and odd ones show three.
		if (switchCount < 2)
		{
			NowNumber = Mathf.Clamp(NowNumber + 1, 0, LimitNumber);
		}
		else if (switchCount < 6)
		{
			NowNumber = Mathf.Clamp(NowNumber + 1, 0, LimitNumber);
			StartCoroutine(M_BordersSet(NowNumber, orgNumber, UseClose: false));
		}
		else
		{
			switch (switchCount % 2)
			{
			case 0:
				StartCoroutine(M_BordersClose());
				break;
			default:
				NowNumber = MaxNumber;
				StartCoroutine(M_BordersSet(NowNumber, orgNumber, UseClose: true));
				break;
			}
		}
		switchCount++;
	}

	/// <summary>
	/// Only RandomShow restarts its schedule on retry.
	/// </summary>
	private void OnRetryEvent()
	{
		if (MyShowMode == ShowMode.RandomShow)
		{
			StartSet();
		}
	}

	/// <summary>
	/// Freezes the borders' iTween animations, such as the shrink in M_BordersClose, in every mode
	/// except Hide.
	/// </summary>
	private void OnPauseEvent()
	{
		if (MyShowMode != ShowMode.Hide)
		{
			for (int i = 0; i < M_Borders.Length; i++)
			{
				iTween.Pause(M_Borders[i].gameObject);
			}
		}
	}

	private void OnResumeEvent()
	{
		if (MyShowMode != ShowMode.Hide)
		{
			for (int i = 0; i < M_Borders.Length; i++)
			{
				iTween.Resume(M_Borders[i].gameObject);
			}
		}
	}

	/// <summary>
	/// At game end all active borders shrink and turn off, except in Hide mode.
	/// </summary>
	private void OnGameEndEvent(int results)
	{
		if (MyShowMode != ShowMode.Hide)
		{
			StartCoroutine(M_BordersClose());
		}
	}
}
