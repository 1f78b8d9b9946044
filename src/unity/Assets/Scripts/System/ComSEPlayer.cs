/*
 * Plays sound effects through one persistent component reached by a static accessor. The accessor
 * first searches the scene and, failing that, instantiates a prefab from Resources. Awake keeps
 * the first instance alive across scene loads and destroys later duplicates. Each Play method
 * forwards one inspector-assigned clip to the shared AudioSource through PlayOneShot, so
 * overlapping effects do not cut each other off.
 */
using UnityEngine;

// シングルトンで効果音を鳴らすコンポーネント
public class ComSEPlayer : MonoBehaviour {
	static ComSEPlayer instance;
	// 効果音を再生するオーディオソース
	public AudioSource SEPlayer;
	// 効果音の種類ごとに登録しておく
	public AudioClip SE_Click;
	public AudioClip SE_Click2;
	public AudioClip SE_Cancel;
	public AudioClip SE_Error;
	public AudioClip SE_Cutover;
	public AudioClip SE_Get;
	public AudioClip SE_Unlocked;

	// インスタンスを取得
	public static ComSEPlayer Instance {
		get{ 
			// シーン内に無ければプレファブから作成する
			if( instance == null ) {
				instance = FindObjectOfType<ComSEPlayer> ();
				if( instance == null ) {
					GameObject obj = (GameObject) Resources.Load ("prefab/Com/ComSEPlayer");
					// Instantiate runs Awake on the new object, which registers itself while
					// instance is still null, so this assignment stores that same component.
					instance = Instantiate(obj).GetComponent<ComSEPlayer>() ;
				}
			}
			return instance;
		}
	}

	virtual public void Awake() {
		// 未登録->自身を登録
		if( instance == null ) {
			DontDestroyOnLoad (gameObject); // インスタンスの破棄を拒否
			instance = this;
		}
		// 他人->破棄
		else if( !instance.Equals (this) ) {
			// Destroys the whole GameObject, not just this component.
			Destroy ( gameObject );	
		}
	}

	// 引数の効果音を再生する
	public void PlayOneShot( AudioClip clip )
	{
		this.SEPlayer.PlayOneShot (clip);
	}

	// クリックの決定音
	public void Play_Click() {
		this.SEPlayer.PlayOneShot (SE_Click);
	}
	// クリック音2
	public void Play_Click2() {
		this.SEPlayer.PlayOneShot (SE_Click2);
	}
	// キャンセル音
	public void Play_Cancel() {
		this.SEPlayer.PlayOneShot (SE_Cancel);
	}
	// エラー音
	public void Play_Error() {
		this.SEPlayer.PlayOneShot (SE_Error);
	}
	// シーン切替によるトランジション音
	public void Play_Cutover() {
		this.SEPlayer.PlayOneShot (SE_Cutover);
	}
	// 取得音
	public void Play_Get() {
		this.SEPlayer.PlayOneShot (SE_Get);
	}
	// unlocked音
	public void Play_Unlocked() {
		this.SEPlayer.PlayOneShot (SE_Unlocked);
	}
}
