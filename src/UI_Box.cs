/*
 * A box button that swaps its sprite by BoxType and remembers the slot that hosts it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Box : MonoBehaviour
{
	public enum BoxType
	{
		SmallBox,
		BigBox
	}

	public Sprite spriteSmallBox;
	public Sprite spriteBigBox;
	public Button boxButton;
	public BoxType boxType;
	public RectTransform HostSlot;

	public void SetHost (RectTransform Host)
	{
		HostSlot = Host;
	}

	public void SetBox (BoxType boxType)
	{
		this.boxType = boxType;
		if (boxType == BoxType.SmallBox) {
			boxButton.image.sprite = spriteSmallBox;
		} else {
			boxButton.image.sprite = spriteBigBox;
		}
	}

	void Start ()
	{
		boxButton.onClick.AddListener (openBox);
	}

	void openBox ()
	{

	}

	public void Desrtroy ()
	{
		// Destroy only acts at the end of the frame, so the box is first detached and hidden;
		// layouts and child lookups then stop seeing it at once.
		transform.SetParent (null);
		gameObject.SetActive (false);
		Destroy (gameObject);
	}
}
