/*
 * Shows one timed challenge: a countdown to its reset, the objective text, the reward and a
 * progress bar. ShowEverything refreshes the data, then chains the entry animation to the bar and,
 * when progress reaches 1, the bar to the claim button. The countdown is a coroutine that polls
 * the clock every 0.1 s of real time while the object is active, and the weekly case takes its end
 * time from LastDayOfWeek.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System;
using System.Globalization;

public class MenuSingleChallenge : MonoBehaviour
{
    #region NATURE

	[Header("Objects")]
    public TextMeshProUGUI txtRemainingTime;
    public TextMeshProUGUI txtCurrentObjective;
    public TextMeshProUGUI txtDiamondReward;
    public CustomAnimation animThis;
    public CustomAnimation btnClaim;
    public CustomAnimationProgressBar progressBar;

    [Header("Variables")]
    public float objectiveAmmount;
    public float objectiveCurrent;
    public int objectiveReward;
    public CHALLENGE challengeType;
    float progress;

    public void ShowEverything(float delay = 0f)
    {
        InitChallenge();
        // The claim handler is set or cleared on every call, so an incomplete challenge does not
        // inherit one from an earlier show.
        if (progress >= 1)
        {
            progressBar.onShowAnimationEnd = () => { btnClaim.Show(0); };
        }
        else
        {
            progressBar.onShowAnimationEnd = null;
        }

        animThis.onShowAnimationEnd = () => { progressBar.Show(0); };
        animThis.Show(delay);
    }
    public void InitChallenge()
    {

        // The countdown of an earlier call is stopped, so one coroutine keeps the text.
        StopAllCoroutines();
        StartCoroutine(CountTime());
        txtCurrentObjective.text = "Play 4 games";
        txtDiamondReward.text = $"{objectiveReward}";
        progress = objectiveCurrent / objectiveAmmount;
        // The ratio itself may pass 1, e.g. 6 of 4 gives 1.5, but the bar is capped at full.
        progressBar.percProgress = progress >= 1 ? 1 : progress;
    }

    IEnumerator CountTime()
    {
        var sec = TimeSpan.FromSeconds(0);
        
        // The loop ends once the object leaves the hierarchy; a later InitChallenge starts a new
        // one.
        while (gameObject.activeInHierarchy)
        {
            switch (challengeType)
            {
                case CHALLENGE.DAILY:
                    // Seconds from the previous pass are kept so the text is written only when the
                    // whole-second count changes; the first pass compares against 0 and so writes
                    // at once.
                    int secConvert = Mathf.FloorToInt((float)sec.TotalSeconds);
                    sec = DateTime.Today.AddDays(1) - DateTime.Now;
                    // Hours are total hours, e.g. 5 h 7 min 9 s left shows 5:07:09.
                    if (secConvert != Mathf.FloorToInt((float)sec.TotalSeconds)) {txtRemainingTime.text = string.Format("{0:0}:{1:00}:{2:00}", Mathf.FloorToInt((float)sec.TotalSeconds / 3600), sec.Minutes, sec.Seconds);};
                    break;

                case CHALLENGE.WEEKLY:
                    int secVal = Mathf.FloorToInt((float)sec.TotalSeconds);
                    sec = LastDayOfWeek() - DateTime.Now;
                    // Shows days, hours and minutes, e.g. 2d:04:15.
                    if (secVal != Mathf.FloorToInt((float)sec.TotalSeconds)) {txtRemainingTime.text = string.Format("{0:0}d:{1:00}:{2:00}",sec.Days,sec.Hours, sec.Minutes);};
                    break;

                case CHALLENGE.MONTHLY:
                    int secLuk = Mathf.FloorToInt((float)sec.TotalSeconds);
                    // Counts down to midnight at the start of the first day of next month.
                    sec = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(1) - DateTime.Now;
                    if (secLuk != Mathf.FloorToInt((float)sec.TotalSeconds)) {txtRemainingTime.text = string.Format("{0:0}d:{1:00}:{2:00}",sec.Days,sec.Hours, sec.Minutes);};
                    break;

                default:
                    break;
            }

            // Real-time wait, so the countdown keeps running when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(.1f);
        }
    }

    /// <summary>
    /// Returns the start of the next ISO week: the Monday that starts the year's first week plus
    /// weekNum × 7 days. Monday to Wednesday are moved forward 3 days before the ISO week number is
    /// taken, and the year is the one that holds this week's Thursday.
    /// </summary>
    DateTime LastDayOfWeek()
    {
        // Monday maps to 0 and Sunday to 6, so 3 minus that lands on this week's Thursday; on a
        // Sunday it moves back 3 days.
        var year = DateTime.Now.AddDays(3 - ((int)DateTime.Now.DayOfWeek + 6) % 7).Year;
        DateTime now = DateTime.Now;
        var day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(now);
        if ((int)day >= (int)DayOfWeek.Monday && (int)day <= (int)DayOfWeek.Wednesday) now = now.AddDays(3);
        var weekNum = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        // A clone is used because InvariantCulture is read-only and its format settings cannot be
        // changed.
        CultureInfo ci = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        ci.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Monday;
        ci.DateTimeFormat.CalendarWeekRule = CalendarWeekRule.FirstFourDayWeek;
        DateTime firstDayOfYear = new DateTime(year, 1, 1);
        // Monday minus Jan 1's weekday: Jan 1 on a Thursday gives -3, so firstWeekDay is the
        // Monday before; on a Sunday it gives +1.
        int daysOffset = (int)ci.DateTimeFormat.FirstDayOfWeek - (int)firstDayOfYear.DayOfWeek;
        DateTime firstWeekDay = firstDayOfYear.AddDays(daysOffset);
        int weekOfYear = ci.Calendar.GetWeekOfYear(firstDayOfYear, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
        // When Jan 1 sits in week 1 or in the last week and firstWeekDay is at most 3 days before
        // it, one week is taken off weekNum before the 7-day steps are added.
        if (weekOfYear <= 1 || weekOfYear >= 52)
        {
            if (daysOffset >= -3)
                weekNum =weekNum - 1;
        }
        return firstWeekDay.AddDays(weekNum * 7).AddDays(7);
    }

    #endregion NATURE
}
