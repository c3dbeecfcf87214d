/*
 * Runs an opening walkthrough of five step images, one at a time. OnView collects the images under
 * StepGroup, hides all but the first, scales them to the canvas width, and starts the NextStep
 * coroutine. NextStep reveals a step, waits stepAnimTime, then moves on; a tap on MaskButton
 * restarts the coroutine so the next step shows at once. Once the fifth step is shown, a timer
 * marks the walkthrough as seen, saves, and calls onFinish. The finished flag keeps the tap timer
 * and the coroutine timer from finishing twice.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections;

public class UI_OP : UIBase
{
	[Header("步骤")]
	public GameObject StepGroup;
	public Button MaskButton;
	public float stepAnimTime = 1.5f;

	public float resizeRatio=1;
	int index;
	Image[] steps;
	bool finished;

	public override void OnView()
	{
		base.OnView();

		steps = StepGroup.GetComponentsInChildren<Image>(true);
		finished = false;

		for (int i = 1; i < steps.Length; i++)
		{
			steps[i].gameObject.SetActive(false);
		}

		// Layout was built for a 750-wide canvas, so a 1125-wide canvas gives a ratio of 1.5 for
		// both scale and anchored position.
		resizeRatio = (float)MonoSinglton<UIMgr>.Instance.canvasWidth / 750f;
		foreach (var step in steps)
		{
			var scale = step.rectTransform.localScale;
			step.rectTransform.localScale = resizeRatio * scale;
			step.rectTransform.anchoredPosition = resizeRatio * step.rectTransform.anchoredPosition;
		}

		StartCoroutine("NextStep");
		MaskButton.onClick.AddListener(MaskClick);
		MaskButton.interactable = true;
	}

	void MaskClick()
	{
		// The button stays off until the next step's scale tween completes, so taps during the
		// pop-in are ignored.
		MaskButton.interactable = false;
		StopCoroutine("NextStep");
		// Restarting the coroutine skips the pending wait and shows the next step immediately;
		// past the last step, a tap ends the walkthrough after 1 second instead of 2.
		if (index < 5)
		{
			StartCoroutine("NextStep");
		}
		else
		{
			MonoSinglton<TimerManager>.Instance.ApplyTimer(1f, () =>
			{
				if (finished) return;
				finished = true;
				MonoSinglton<GameManager>.Instance.GetPlayerData().opLoaded = 1;
				MonoSinglton<GameManager>.Instance.Save();
				onFinish();
			}, false);

		}
	}

	IEnumerator NextStep()
	{
		while (index < 5)
		{
			steps[index].gameObject.SetActive(true);
			// Each step starts at 90% of its resized scale and tweens up to full size over 0.2
			// seconds.
			steps[index].GetComponent<RectTransform>().localScale = new Vector3(0.9f * resizeRatio, 0.9f * resizeRatio, 0.9f * resizeRatio);
			steps[index].transform.DOScale(Vector3.one * resizeRatio, 0.2f).OnComplete(() => { MaskButton.interactable = true; });
			index++;
			yield return new WaitForSeconds(stepAnimTime);
			if (index == 5)
			{
				MaskButton.interactable = true;
				MonoSinglton<TimerManager>.Instance.ApplyTimer(2f, () =>
				{
					if (finished) return;
					finished = true;
					MonoSinglton<GameManager>.Instance.GetPlayerData().opLoaded = 1;
					MonoSinglton<GameManager>.Instance.Save();
					onFinish();
				}, false);
			}
		}
	}

	void onFinish()
	{
		// When the highest passed level is 1, the map is shown at that level's position for 2
		// seconds before the main UI opens; otherwise the main UI opens directly.
		if (MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel == 1)
		{
			MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, true);
			var map = MonoSinglton<UIMgr>.Instance.OpenUI<UI_Map>("UI_Map");
			map.SetCurMapPos(map.Level2MapIndex(MonoSinglton<GameManager>.Instance.GetPlayerData().maxPassedSceneLevel));
			map.DelayClose(2f);
			MonoSinglton<TimerManager>.Instance.ApplyTimer(2f, () =>
			{
				MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main");
			},true);
		}
		else
		{
			MonoSinglton<UIMgr>.Instance.OpenUI<UI_Main>("UI_Main");
			MonoSinglton<UIMgr>.Instance.CloseUI(this.Identity, true);
		}
	}

	public override void OnDisview()
	{
		MaskButton.onClick.RemoveListener(MaskClick);
		base.OnDisview();
	}
}
