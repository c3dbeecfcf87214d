/*
 * Plays a comic one panel at a time, scaled to the canvas width, then closes itself. Clicking the
 * mask skips ahead. When showMap is set, closing opens the map and moves it to the newest level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Caricature : UIBase
{
	[Header("步骤")]
	public GameObject StepGroup;

	public Button MaskButton;
	public float stepAnimTime = 1.5f;
	int index;
	RectTransform[] steps;
	public UI_CaricaturePart Caricature;
	public bool showMap = false;
	public float resizeRatio = 1f;
	public bool resized;

	/// <summary>
	/// The resized flag makes the scaling run once for this component, whatever SetCaricature loads
	/// later.
	/// </summary>
	public void Resize ()
	{
		if (!resized) {
			for (int i = 0; i < steps.Length; i++) {
				var part = steps [i];
				// The ratio is relative to a 750-wide layout. For example, a 1125-wide canvas
				// gives 1.5, which scales each panel's size and position by 1.5.
				resizeRatio = (float)MonoSinglton<UIMgr>.Instance.canvasWidth / 750f;
				Vector3 oldScale = part.localScale;
				part.localScale = resizeRatio * oldScale;
				part.anchoredPosition = resizeRatio * part.anchoredPosition;
			}
			resized = true;
		}
	}

	public void SetCaricature (int caricatureIndex)
	{
		// Resets the panel index, destroys any comic loaded earlier and closes without animation
		// if the config slot is empty.
		index = 0;
		if (Caricature != null) {
			DestroyImmediate (Caricature.gameObject);
		}
		if (MonoSinglton<GameConfigMgr>.Instance.gameConfig.CaricatureParts[caricatureIndex] == null) {
			MonoSinglton<UIMgr>.Instance.CloseUI (Identity, false);
			return;
		}
		GameObject go = Instantiate (MonoSinglton<GameConfigMgr>.Instance.gameConfig.CaricatureParts[caricatureIndex].gameObject, transform) as GameObject;
		Caricature = go.GetComponent<UI_CaricaturePart> ();
		// Putting the comic first among siblings keeps it behind the mask button.
		Caricature.transform.SetAsFirstSibling ();
		steps = Caricature.caricatureParts;
		Resize ();
		for (int i = 0; i < steps.Length; i++) {
			steps [i].gameObject.SetActive (false);
		}

		// The coroutine is started by name because StopCoroutine("NextStep") can only stop a
		// coroutine started by that name.
		StartCoroutine ("NextStep");
		MaskButton.onClick.AddListener (MaskClick);
		MaskButton.interactable = true;
	}

	public override void OnView ()
	{
		base.OnView ();
		showMap = false;
		transform.SetAsLastSibling ();
		StopAllCoroutines ();
	}

	/// <summary>
	/// A click disables the mask until the next panel's pop-in ends. Restarting NextStep cuts the
	/// current wait short and shows the next panel at once. Once every panel is shown, the close is
	/// scheduled through a timer with argument 1.
	/// </summary>
	void MaskClick ()
	{
		MaskButton.interactable = false;
		StopCoroutine ("NextStep");
		if (index < steps.Length) {
			StartCoroutine ("NextStep");
		} else {
			MonoSinglton<TimerManager>.Instance.ApplyTimer (1, () => {
				onFinish ();
			});
		}
	}

	/// <summary>
	/// Each pass shows a panel at 0.9 times resizeRatio, tweens it up to full resizeRatio over 0.2
	/// s, advances index, then waits stepAnimTime.
	/// </summary>
	IEnumerator NextStep ()
	{
		Debug.Log ("Next Step index = " + index);
		while (index < steps.Length) {
			steps [index].gameObject.SetActive (true);
			steps [index].GetComponent<RectTransform> ().localScale = new Vector3 (0.9f * resizeRatio, 0.9f * resizeRatio, 0.9f * resizeRatio);
			steps [index].transform.DOScale (Vector3.one * resizeRatio, 0.2f).OnComplete (delegate() {
				MaskButton.interactable = true;
			});
			index++;
			yield return new WaitForSeconds (stepAnimTime);
			// After the last panel's wait, the mask is enabled again and onFinish is scheduled
			// with timer argument 2, so the comic closes on its own if nobody clicks.
			if (index == steps.Length) {
				MaskButton.interactable = true;
				MonoSinglton<TimerManager>.Instance.ApplyTimer (2, () => {
					onFinish ();
				});
			}
		}
	}

	void onFinish ()
	{
		StopAllCoroutines ();
		MonoSinglton<UIMgr>.Instance.CloseUI (Identity);
	}

	public override void OnDisview ()
	{
		// Removes the listener that SetCaricature added, before closing.
		MaskButton.onClick.RemoveListener (MaskClick);
		base.OnDisview ();
		if (showMap) {
			UI_Map map = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Map> ("UI_Map");
			var playerData = MonoSinglton<GameManager>.Instance.GetPlayerData ();
			// When the level leaves 1 modulo 500, such as 501, the map only shows that level and
			// closes after 3. Otherwise, for example at level 37, the map starts at level 36's
			// position, moves to level 37's over 2, and closes after 7.
			if (playerData.maxPassedSceneLevel % 500 == 1) {
				map.SetCurMapPos (map.Level2MapIndex (playerData.maxPassedSceneLevel));
				map.DelayClose (3f);
			} else {
				map.SetCurMapPos (map.Level2MapIndex (playerData.maxPassedSceneLevel - 1));
				map.Move2MapPos (map.Level2MapIndex (playerData.maxPassedSceneLevel), 2f);
				map.DelayClose (7);
			}
		}
	}
}
