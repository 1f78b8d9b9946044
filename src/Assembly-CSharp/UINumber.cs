/*
 * Draws a number as a row of digit GameObjects, each showing a sprite, a mesh texture or a UI
 * image chosen by the digit's value. SetNumber puts the ones place in Digit[0] and each higher
 * place in the next entry. NumberAlignment then lays out the shown digits, and ShowNumber_Digit
 * turns off the renderers past them. The timed overloads run a coroutine that steps an integer
 * toward a target and calls SetNumber(int) on each tick. RendererTypeSet must fill the renderer
 * cache for MyRendererType before any digit is touched, and both Awake and every SetNumber call do
 * this. UIFadeOut tweens a colour that iTween feeds back into ColorValueSet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINumber : MonoBehaviour
{
	public enum RendererType
	{
		Sprite,
		Mesh,
		Image
	}

	public enum Alignment
	{
		None,
		Center,
		Left,
		Right
	}

	/// <summary>
	/// Chooses which cached component array is read and written; the arrays for the other types
	/// stay unfilled.
	/// </summary>
	public UINumber.RendererType MyRendererType;

	/// <summary>
	/// Digit[0] holds the ones place and each later entry the next higher place; the length caps
	/// how many characters can be shown.
	/// </summary>
	public GameObject[] Digit;

	private SpriteRenderer[] DigitSprite;

	private Renderer[] DigitRenderer;

	private Image[] DigitImage;

	/// <summary>
	/// Indexed by digit value, so it needs entries 0 to 9; the Sprite and Image types use it, and
	/// NumberTexture plays the same role for Mesh.
	/// </summary>
	public Sprite[] NumberSprite;

	public Texture2D[] NumberTexture;

	/// <summary>
	/// CustomSprite[i] and CustomTexture[i] are the pictures for the symbol Custom[i]; lookups stop
	/// at the shorter of the paired arrays.
	/// </summary>
	public Sprite[] CustomSprite;

	public Texture2D[] CustomTexture;

	/// <summary>
	/// Last value passed to SetNumber(int); NumberTo counts on from it.
	/// </summary>
	public int intValue;

	public string StringValue = string.Empty;

	public string[] Custom = new string[]
	{
		"+",
		"-",
		"x",
		"/",
		"%",
		"."
	};

	public UINumber.Alignment alignment = UINumber.Alignment.Center;

	/// <summary>
	/// Distance in local units between neighbouring digit positions.
	/// </summary>
	public float UISpacing = 1f;

	private void Awake()
	{
		this.RendererTypeSet();
	}

	/// <summary>
	/// Builds the component cache for the current type once; because of the null checks, later
	/// changes to Digit are not picked up. Calling this from every SetNumber lets a number be set
	/// before Awake has run.
	/// </summary>
	private void RendererTypeSet()
	{
		switch (this.MyRendererType)
		{
		case UINumber.RendererType.Sprite:
		{
			if (this.DigitSprite == null)
			{
				this.DigitSprite = new SpriteRenderer[this.Digit.Length];
				for (int i = 0; i < this.Digit.Length; i++)
				{
					this.DigitSprite[i] = this.Digit[i].GetComponent<SpriteRenderer>();
				}
			}
			break;
		}
		case UINumber.RendererType.Mesh:
		{
			if (this.DigitRenderer == null)
			{
				this.DigitRenderer = new Renderer[this.Digit.Length];
				for (int j = 0; j < this.Digit.Length; j++)
				{
					this.DigitRenderer[j] = this.Digit[j].GetComponent<Renderer>();
				}
			}
			break;
		}
		case UINumber.RendererType.Image:
		{
			if (this.DigitImage == null)
			{
				this.DigitImage = new Image[this.Digit.Length];
				for (int k = 0; k < this.Digit.Length; k++)
				{
					this.DigitImage[k] = this.Digit[k].GetComponent<Image>();
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Example: 305 with four digits sets Digit[0..3] to 5, 0, 3, 0 and counts three places, so the
	/// leading 0 is laid out past and hidden. A value of 0 still counts one place and shows a
	/// single 0.
	/// </summary>
	public void SetNumber(int NumberValue)
	{
		this.RendererTypeSet();
		this.intValue = NumberValue;
		int num = 1;
		int num2 = 1;
		for (int i = 0; i < this.Digit.Length; i++)
		{
			// num ends as the count of places whose weight num2 is no greater than the value,
			// which is the number of significant digits.
			if (num2 <= this.intValue)
			{
				num = i + 1;
			}
			// Picks the digit at weight num2, e.g. (305 / 100) % 10 = 3.
			int num3 = this.intValue / num2 % 10;
			UINumber.RendererType myRendererType = this.MyRendererType;
			if (myRendererType != UINumber.RendererType.Sprite)
			{
				if (myRendererType != UINumber.RendererType.Image)
				{
					if (myRendererType == UINumber.RendererType.Mesh)
					{
						this.DigitRenderer[i].material.mainTexture = this.NumberTexture[num3];
					}
				}
				else
				{
					this.DigitImage[i].sprite = this.NumberSprite[num3];
				}
			}
			else
			{
				this.DigitSprite[i].sprite = this.NumberSprite[num3];
			}
			num2 *= 10;
		}
		this.NumberAlignment(num);
		this.ShowNumber_Digit(num);
	}

	/// <summary>
	/// Characters are read from the end, so "12.5" puts 5, ., 2, 1 into Digit[0..3]. If the string
	/// is longer than Digit, only its rightmost characters are shown. A character with no picture
	/// gets null.
	/// </summary>
	public void SetNumber(string vStringValue)
	{
		this.RendererTypeSet();
		this.StringValue = vStringValue;
		for (int i = 0; i < this.Digit.Length && i < this.StringValue.Length; i++)
		{
			UINumber.RendererType myRendererType = this.MyRendererType;
			if (myRendererType != UINumber.RendererType.Sprite)
			{
				if (myRendererType != UINumber.RendererType.Image)
				{
					if (myRendererType == UINumber.RendererType.Mesh)
					{
						this.DigitRenderer[i].material.mainTexture = this.StringToTexture(this.StringValue.Substring(this.StringValue.Length - (i + 1), 1));
					}
				}
				else
				{
					this.DigitImage[i].sprite = this.StringToSprite(this.StringValue.Substring(this.StringValue.Length - (i + 1), 1));
				}
			}
			else
			{
				this.DigitSprite[i].sprite = this.StringToSprite(this.StringValue.Substring(this.StringValue.Length - (i + 1), 1));
			}
		}
		// The shown count is the smaller of the string length and the digit count.
		int myDigit = (this.Digit.Length >= this.StringValue.Length) ? this.StringValue.Length : this.Digit.Length;
		this.NumberAlignment(myDigit);
		this.ShowNumber_Digit(myDigit);
	}

	/// <summary>
	/// Each timed overload stops this component's coroutines first, so only one count runs at a
	/// time.
	/// </summary>
	public void SetNumber(float ShowTime, int ToValue)
	{
		base.StopAllCoroutines();
		base.StartCoroutine(this.SetNumber(ShowTime, 0, ToValue, 0.029f));
	}

	public void SetNumber(float ShowTime, int FormValue, int ToValue)
	{
		base.StopAllCoroutines();
		base.StartCoroutine(this.SetNumber(ShowTime, FormValue, ToValue, 0.029f));
	}

	/// <summary>
	/// Starts from the value last set by SetNumber(int).
	/// </summary>
	public void NumberTo(float ShowTime, int ToValue)
	{
		base.StopAllCoroutines();
		int formValue = this.intValue;
		base.StartCoroutine(this.SetNumber(ShowTime, formValue, ToValue, 0.029f));
	}

	/// <summary>
	/// Digits 0 to 9 map straight to NumberTexture. Any other character is looked up in Custom and
	/// mapped by position to CustomTexture, giving null when nothing matches.
	/// </summary>
	private Texture2D StringToTexture(string Str)
	{
		Texture2D result;
		switch (Str)
		{
		case "0":
			result = this.NumberTexture[0];
			return result;
		case "1":
			result = this.NumberTexture[1];
			return result;
		case "2":
			result = this.NumberTexture[2];
			return result;
		case "3":
			result = this.NumberTexture[3];
			return result;
		case "4":
			result = this.NumberTexture[4];
			return result;
		case "5":
			result = this.NumberTexture[5];
			return result;
		case "6":
			result = this.NumberTexture[6];
			return result;
		case "7":
			result = this.NumberTexture[7];
			return result;
		case "8":
			result = this.NumberTexture[8];
			return result;
		case "9":
			result = this.NumberTexture[9];
			return result;
		}
		for (int i = 0; i < this.Custom.Length; i++)
		{
			if (i >= this.CustomTexture.Length)
			{
				break;
			}
			if (Str == this.Custom[i])
			{
				result = this.CustomTexture[i];
				return result;
			}
		}
		result = null;
		return result;
	}

	/// <summary>
	/// Same lookup as StringToTexture, but it reads NumberSprite and CustomSprite.
	/// </summary>
	private Sprite StringToSprite(string Str)
	{
		Sprite result;
		switch (Str)
		{
		case "0":
			result = this.NumberSprite[0];
			return result;
		case "1":
			result = this.NumberSprite[1];
			return result;
		case "2":
			result = this.NumberSprite[2];
			return result;
		case "3":
			result = this.NumberSprite[3];
			return result;
		case "4":
			result = this.NumberSprite[4];
			return result;
		case "5":
			result = this.NumberSprite[5];
			return result;
		case "6":
			result = this.NumberSprite[6];
			return result;
		case "7":
			result = this.NumberSprite[7];
			return result;
		case "8":
			result = this.NumberSprite[8];
			return result;
		case "9":
			result = this.NumberSprite[9];
			return result;
		}
		for (int i = 0; i < this.Custom.Length; i++)
		{
			if (i >= this.CustomSprite.Length)
			{
				break;
			}
			if (Str == this.Custom[i])
			{
				result = this.CustomSprite[i];
				return result;
			}
		}
		result = null;
		return result;
	}

	/// <summary>
	/// Sets x and y and keeps each digit's z. With spacing 1, Right puts Digit[i] at -i whatever
	/// MyDigit is, so the ones place stays fixed. Left puts the highest shown place at 0 and the
	/// ones place at MyDigit-1. Center and Left move only the first MyDigit objects, and None moves
	/// nothing.
	/// </summary>
	private void NumberAlignment(int MyDigit)
	{
		UINumber.Alignment alignment = this.alignment;
		int num;
		if (alignment != UINumber.Alignment.Center)
		{
			if (alignment != UINumber.Alignment.Left)
			{
				if (alignment == UINumber.Alignment.Right)
				{
					for (int i = 0; i < this.Digit.Length; i++)
					{
						this.Digit[i].transform.localPosition = new Vector3(-(float)i * this.UISpacing, 0f, this.Digit[i].transform.localPosition.z);
					}
				}
			}
			else
			{
				for (int j = MyDigit - 1; j >= 0; j--)
				{
					this.Digit[j].transform.localPosition = new Vector3(this.UISpacing * (float)(MyDigit - 1 - j), 0f, this.Digit[j].transform.localPosition.z);
				}
			}
		}
		else if (MyDigit % 2 == 0)
		{
			// Even count: with 4 digits, Digit[0..3] go to 1.5, 0.5, -0.5 and -1.5, straddling
			// zero by half a spacing.
			num = 1;
			int j = 0;
			while (j < MyDigit / 2)
			{
				this.Digit[j].transform.localPosition = new Vector3(this.UISpacing / 2f + this.UISpacing * (float)(MyDigit / 2 - num), 0f, this.Digit[j].transform.localPosition.z);
				j++;
				num++;
			}
			num = 0;
			for (j = MyDigit / 2; j < MyDigit; j++)
			{
				this.Digit[j].transform.localPosition = new Vector3(-(this.UISpacing / 2f + this.UISpacing * (float)num), 0f, this.Digit[j].transform.localPosition.z);
				num++;
			}
		}
		else
		{
			// Odd count: with 3 digits, Digit[1] goes to 0, Digit[0] to 1 and Digit[2] to -1.
			num = 1;
			this.Digit[MyDigit / 2].transform.localPosition = new Vector3(0f, 0f, this.Digit[MyDigit / 2].transform.localPosition.z);
			int j = 0;
			while (j < MyDigit / 2)
			{
				this.Digit[j].transform.localPosition = new Vector3(this.UISpacing * (float)(MyDigit / 2 - j), 0f, this.Digit[j].transform.localPosition.z);
				j++;
				num++;
			}
			num = 1;
			for (j = MyDigit / 2 + 1; j < MyDigit; j++)
			{
				this.Digit[j].transform.localPosition = new Vector3(-this.UISpacing * (float)num, 0f, this.Digit[j].transform.localPosition.z);
				num++;
			}
		}
	}

	/// <summary>
	/// Only the renderer components are toggled, so the digit GameObjects stay active. Indices
	/// below MyDigit are enabled and the rest disabled.
	/// </summary>
	private void ShowNumber_Digit(int MyDigit)
	{
		for (int i = 0; i < this.Digit.Length; i++)
		{
			bool flag;
			if (i > MyDigit - 1)
			{
				flag = false;
			}
			else
			{
				flag = true;
			}
			UINumber.RendererType myRendererType = this.MyRendererType;
			if (myRendererType != UINumber.RendererType.Sprite)
			{
				if (myRendererType != UINumber.RendererType.Image)
				{
					if (myRendererType == UINumber.RendererType.Mesh)
					{
						this.DigitRenderer[i].enabled = flag;
					}
				}
				else
				{
					this.DigitImage[i].enabled = flag;
				}
			}
			else
			{
				this.DigitSprite[i].enabled = flag;
			}
		}
	}

	/// <summary>
	/// The step is the total change divided by the tick count ShowTime / Interval: counting 0 to
	/// 100 over 0.29 s at 0.029 s gives 10 ticks of 10. Each tick clamps to ToValue so no overshoot
	/// is shown, and the value is truncated to int for display.
	/// </summary>
	private IEnumerator SetNumber(float ShowTime, int FormValue, int ToValue, float Interval)
	{
		float TargetValue = (float)FormValue;
		float AddValue = (float)(ToValue - FormValue) / (ShowTime / Interval);
		// A zero step would never satisfy either stop test, so in that case the value is set once.
		if (AddValue != 0f)
		{
			while (true)
			{
				TargetValue += AddValue;
				if (AddValue > 0f && TargetValue > (float)ToValue)
				{
					TargetValue = (float)ToValue;
				}
				else if (AddValue < 0f && TargetValue < (float)ToValue)
				{
					TargetValue = (float)ToValue;
				}
				this.SetNumber((int)TargetValue);
				if (AddValue > 0f && TargetValue >= (float)ToValue)
				{
					break;
				}
				if (AddValue < 0f && TargetValue <= (float)ToValue)
				{
					break;
				}
				yield return new WaitForSeconds(Interval);
			}
		}
		else
		{
			this.SetNumber(ToValue);
		}
	}

	/// <summary>
	/// The start colour is read from the first digit only, then ColorValueSet applies each tweened
	/// colour to all digits. Mesh digits fade the material's _TintColor toward grey at zero alpha;
	/// the other types fade toward white at zero alpha.
	/// </summary>
	public void UIFadeOut(float FadeOutTime)
	{
		Color white = new Color(1f, 1f, 1f, 1f);
		Color value = new Color(1f, 1f, 1f, 0f);
		UINumber.RendererType myRendererType = this.MyRendererType;
		if (myRendererType != UINumber.RendererType.Sprite)
		{
			if (myRendererType != UINumber.RendererType.Image)
			{
				if (myRendererType == UINumber.RendererType.Mesh)
				{
					white = this.DigitRenderer[0].material.GetColor("_TintColor");
					value = new Color(0.5f, 0.5f, 0.5f, 0f);
				}
			}
			else
			{
				white = this.DigitImage[0].color;
				value = new Color(1f, 1f, 1f, 0f);
			}
		}
		else
		{
			white = this.DigitSprite[0].color;
			value = new Color(1f, 1f, 1f, 0f);
		}
		// iTween calls ColorValueSet by name on this GameObject on each update, passing the
		// interpolated colour.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"name",
			"Color",
			"from",
			white,
			"to",
			value,
			"easetype",
			iTween.EaseType.linear,
			"time",
			FadeOutTime,
			"onupdate",
			"ColorValueSet"
		}));
	}

	/// <summary>
	/// Reading Renderer.material gives each mesh digit its own material instance, so the tint is
	/// set per digit.
	/// </summary>
	private void ColorValueSet(Color ColorValue)
	{
		for (int i = 0; i < this.Digit.Length; i++)
		{
			UINumber.RendererType myRendererType = this.MyRendererType;
			if (myRendererType != UINumber.RendererType.Sprite)
			{
				if (myRendererType != UINumber.RendererType.Image)
				{
					if (myRendererType == UINumber.RendererType.Mesh)
					{
						this.DigitRenderer[i].material.SetColor("_TintColor", ColorValue);
					}
				}
				else
				{
					this.DigitImage[i].color = ColorValue;
				}
			}
			else
			{
				this.DigitSprite[i].color = ColorValue;
			}
		}
	}

	/// <summary>
	/// In the editor outside play mode, this lays out every digit as if all were shown, so spacing
	/// and alignment can be previewed.
	/// </summary>
	private void OnValidate()
	{
		if (this.Digit != null && this.Digit.Length > 0 && !Application.isPlaying)
		{
			this.NumberAlignment(this.Digit.Length);
		}
	}
}
