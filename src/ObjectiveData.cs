/*
 * Drives one objective row in the UI. It holds the objective's type, target and completion state,
 * shows the localized description, and animates the trophy, the progress bar and the completed or
 * skip markers. SetObjective sets up the row, RefreshObjectiveOnStart counts each attempt and
 * pushes progress into the bar, and ShowOnResult builds a paused DOTween sequence for the result
 * screen, which the caller must play. The skip offer depends on numberOfTryings and on
 * ObjectivesController.i.lastSkipDay. The serializable classes at the end describe objective packs
 * mapped through XmlSerializer attributes.
 */
using DG.Tweening;
using WELTEREN.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveData : MonoBehaviour
{
    public ObjectiveType currentObjective;
    /// <summary>
    /// Target amount; ChangeText also passes it as the format argument of the localized text.
    /// </summary>
    public float requested;
    /// <summary>
    /// Cleared to 0 only by RefreshObjectiveOnStart, and only when the objective is incomplete and
    /// resetOnRestart is set.
    /// </summary>
    public float current;
    public bool isCompleted;
    public bool resetOnRestart;
    public int index;

    public TextMeshProUGUI text;
    public Image trophy;
    public GameObject skipButton;
    public GameObject skipCoins;
    public GameObject skipAd;

    public RectTransform completedSprite;
    public RectTransform notCompletedSprite;

	public CustomAnimationProgressBar progressBar;
	
	/// <summary>
	/// Counted up once per RefreshObjectiveOnStart call; ShowOnResult offers a skip only once it
	/// exceeds 3, so from the fourth attempt on.
	/// </summary>
	public int numberOfTryings;

	/// <summary>
	/// Fill fraction of the bar; UpdateProgressBar clamps anything above 1 down to 1.
	/// </summary>
	public float progress;

	public bool SKIP_AD = false;

    public void SetObjective(ObjectiveType objective, float requested, bool reset, bool completed, bool resetSkip = true)
    {
		// A completed objective shows its trophy at full alpha and the completed marker; an
		// incomplete one gets half alpha and no marker until the result screen reveals one.
		if (completed)
		{
			progress = 1;
            isCompleted = true;
            trophy.color = Color.white;
            completedSprite.gameObject.SetActive(true);
            notCompletedSprite.gameObject.SetActive(false);
        }
		else
		{
            isCompleted = false;
            trophy.color = new Color(1, 1, 1, 0.5f);
            completedSprite.gameObject.SetActive(false);
            notCompletedSprite.gameObject.SetActive(false);
            // Passing resetSkip as false keeps the attempt count, so skip eligibility survives a
            // reassignment of the same row.
            if (resetSkip)
				numberOfTryings = 0;
        }

		skipButton.SetActive(false);
        currentObjective = objective;
        this.requested = requested;
        resetOnRestart = reset;
		ChangeText();
    }
    
    public void UpdateProgressBar(float progress)
    {
		this.progress = progress;
		// Only values strictly above 1 mark completion here; exactly 1.0 leaves isCompleted
		// unchanged. For example, 1.2 becomes 1 and completes the objective, while 1.0 does not.
		if (progress > 1)
		{
			this.progress = 1;
			isCompleted = true;
		}

		if (isCompleted)
			this.progress = 1;

		// The state is already updated at this point, so a row without a bar still records
		// progress and completion.
		if(progressBar == null)
		{
			return;
		}

		// Completed bars use hue 84/360, and incomplete bars use 360f/360/360*1, which evaluates
		// to 1/360, a hue just above 0.
		progressBar.SetColor(isCompleted ? Color.HSVToRGB(84f / 360, 0.7f, 0.78f) : Color.HSVToRGB(360f / 360 / 360 * 1, 0.74f, 0.91f));

		// Skipping equal values avoids redrawing the bar when progress has not changed.
		if (progressBar.percProgress != this.progress)
		{
			progressBar.percProgress = this.progress;
			progressBar.UpdateBar(false);
		}
	}

	public void SetComplete(bool onResult = false)
	{
		isCompleted = true;
		progress = 1;
		trophy.color = Color.white;

		skipButton.SetActive(false);
        completedSprite.gameObject.SetActive(true);
        notCompletedSprite.gameObject.SetActive(false);
		// Runs after isCompleted is set, so the bar takes the completed colour and a fill of 1.
		UpdateProgressBar(1);
		
		if(onResult)
			completedSprite.DOScale(1, 0.35f).SetEase(Ease.OutBack);

	}

	public void RefreshObjectiveOnStart(float progress)
	{
		if (!isCompleted && resetOnRestart)
			current = 0;

		// Increments on every call, including for completed objectives; SetObjective is the only
		// place that resets it.
		numberOfTryings++;
		ChangeText();
		UpdateProgressBar(progress);
	}

	public void ResetProgressBarOnResult()
	{
		progressBar.percProgress = 0;
		progressBar.UpdateBar(true);
	}

	public Tween ShowOnResult()
	{
		progressBar.HideImmediate();

		skipButton.SetActive(false);
        completedSprite.localScale = Vector3.zero;
        notCompletedSprite.localScale = Vector3.zero;

		text.color = new Color32(217, 194, 137, 128);
		trophy.color = new Color(1, 1, 1, 0.5f);
		// DayOfYear restarts at 1 each year, so a stored day can be larger than today.
		int currentDay = DateTime.Now.DayOfYear;

		// Pulling lastSkipDay back to yesterday keeps the lastSkipDay < currentDay test usable
		// after the wrap. For example, a stored 365 with today at 2 becomes 1, and 1 < 2 allows a
		// skip.
		if (ObjectivesController.i.lastSkipDay > currentDay)
			ObjectivesController.i.lastSkipDay = currentDay - 1;

		progressBar.SetColor(isCompleted ? Color.HSVToRGB(84f / 360, 0.7f, 0.78f) : Color.HSVToRGB(360f / 360 / 360 * 1, 0.74f, 0.91f));
		// Only the target value is set here; the bar is not redrawn, and Show is called by the
		// sequence callback.
		progressBar.percProgress = progress;

        Sequence resultSequence = DOTween.Sequence();
        // Returned paused, so nothing animates until the caller plays or nests it.
        resultSequence.Pause();

        // Fade In Text
        resultSequence.Append(DOTween.ToAlpha(() => text.color, x => text.color = x, 1.0f, 0.35f));

        resultSequence.InsertCallback(0, () => progressBar.Show(0f));

		if (isCompleted)
		{
			resultSequence.InsertCallback(0, () => completedSprite.gameObject.SetActive(true));
			resultSequence.Insert(0, DOTween.ToAlpha(() => trophy.color, x => trophy.color = x, 1.0f, 0.35f));
            resultSequence.Insert(0, completedSprite.DOScale(1.0f, 0.35f).SetEase(Ease.OutBack));
		}
		else if (numberOfTryings > 3 && ObjectivesController.i.lastSkipDay < currentDay)
		{
            // The button appears through a callback when the sequence reaches time 0, but
            // skipCoins, skipAd, SKIP_AD and interactable are set immediately, while the sequence
            // is still being built.
            resultSequence.InsertCallback(0, () => skipButton.SetActive(true));
			SKIP_AD = false;
			skipCoins.SetActive(true);
			skipAd.SetActive(false);
			// The button is clickable only while X.i.currentCoinCount is at least 5000.
			skipButton.GetComponent<Button>().interactable = X.i.currentCoinCount >= 5000;
		}
		else
		{
            resultSequence.InsertCallback(0, () => notCompletedSprite.gameObject.SetActive(true));
            resultSequence.Insert(0, notCompletedSprite.DOScale(1.0f, 0.35f).SetEase(Ease.OutBack));
        }

		return resultSequence;
	}

	public void RefreshOnResultAfterSkip()
	{
		// Acts only while the skip offer is visible on an incomplete objective, swapping the
		// button for the not-completed marker.
		if(!isCompleted && skipButton.activeInHierarchy )
		{
            notCompletedSprite.localScale = Vector3.zero;
            notCompletedSprite.gameObject.SetActive(true);
			skipButton.GetComponent<Button>().interactable = false;
			skipButton.transform.DOScale(0, 0.35f);
			notCompletedSprite.DOScale(1, 0.35f).SetEase(Ease.OutBack).OnComplete(()=> {
                skipButton.gameObject.SetActive(false);
                // Restores the button's scale after the shrink so it appears at full size the next
                // time it is shown.
                skipButton.transform.localScale = Vector3.one;
            });
        }		
	}

    public void ChangeText()
    {
        // Each case formats a localized template with requested; an enum value not listed here
        // leaves the previous text in place.
        switch (currentObjective)
        {
            case ObjectiveType.RUN:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_RAN), requested);
                break;
            case ObjectiveType.COLLECT_COIN:
				text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_COINS), requested);
				break;
            case ObjectiveType.COLLECT_POWER_UP:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_POWER), requested);
                break;
            case ObjectiveType.COLLECT_MAGNET:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_MAGNET), requested);
                break;
            case ObjectiveType.COLLECT_IDOL:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_IDOL), requested);
                break;
            case ObjectiveType.USE_ABILITY:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_ABILITY), requested);
                break;
            case ObjectiveType.USE_HEADSTART:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_HEADSTART), requested);
                break;
            case ObjectiveType.PLAY_GAME:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_GAMES), requested);
                break;
            case ObjectiveType.FALL_INTO_THE_WATER:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_WATER), requested);
                break;
            case ObjectiveType.CLOSE_UPS:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_TRIP), requested);
                break;
            case ObjectiveType.HIT_BOMB:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_BOMB), requested);
                break;
            case ObjectiveType.FULLY_UPGRADED_POWERUP:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_POWER_UPG_ONE), requested);
                break;
            case ObjectiveType.FULLY_UPGRADED_ALL_POWERUPS:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_POWER_UPG_ALL), requested);
                break;
            case ObjectiveType.MISSED_POWERUP:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_POWER_MISS), requested);
                break;
            case ObjectiveType.DIE_WITH_MAGNET:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_MAGNET_DIE), requested);
                break;
            case ObjectiveType.SCORE:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_SCORE), requested);
                break;
            case ObjectiveType.USE_REVIVE:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_REVIVE), requested);
                break;
            case ObjectiveType.RUN_WITHOUT_TRIPPING:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_NO_TRIP), requested);
                break;
            case ObjectiveType.RUN_WITHOUT_POWERUP:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_NO_POWER), requested);
                break;
            case ObjectiveType.UNLOCK_OUTFIT:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_OUTFIT_ONE), requested);
                break;
            case ObjectiveType.UNLOCK_TWO_OUTFITS:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_OUTFIT_TWO), requested);
                break;
            case ObjectiveType.RUN_WITHOUT_COIN:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_NO_COIN), requested);
                break;
            case ObjectiveType.COLLECT_SILVER_COIN:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_COINS_SILVER), requested);
                break;
            case ObjectiveType.COLLECT_GOLDEN_COIN:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_COINS_GOLD), requested);
                break;
            case ObjectiveType.COLLECT_INVULNERABILITY:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_SHIELD), requested);
                break;
            case ObjectiveType.RUN_WITHOUT_REVIVE:
                text.text = string.Format(LocalizationManager.i.GetText(LString.OBJ_NO_REVIVE), requested);
                break;
        }
    }
}

/// <summary>
/// One objective entry in the XML: its type, its target and whether progress resets on restart.
/// </summary>
[Serializable]
public class MultiplierData
{
    [XmlElement("ObjectiveType")]
    public ObjectiveType currentAchievement;

    [XmlElement("Requested")]
    public float requested;

    [XmlElement("ResetOnRestart")]
    public bool resetOnRestart;
}

[Serializable]
public class MultiplierStage
{
    [XmlArray("ObjectivePack")]
    [XmlArrayItem("Objective")]
    public MultiplierData[] multiplierData = new MultiplierData[3];
}

public class Objectives
{
    [XmlArray("ObjectivePacks")]
    [XmlArrayItem("ObjectivePack")]
    public List<MultiplierStage> stageData;

    public Objectives()
    {
        // Creating the list here means stageData is not null on a fresh instance, even before any
        // packs are added.
        stageData = new List<MultiplierStage>();
    }
}

namespace WELTEREN.Data { }
