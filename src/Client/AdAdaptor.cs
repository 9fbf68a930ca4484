/*
 * Runs a rewarded ad through a small state machine shared by every caller through static fields.
 * ShowAd arms it. ProcessAd moves it forward at most one step per call, so it must be called
 * repeatedly. AdCallback is hooked to Ad.OnCallback in the static constructor and moves the state
 * as the ad SDK reports events. A normal run goes Preparing, StartLoading, Loading, Ready,
 * Displaying, Closed, while Error and a Loading timeout return it to None. Outcomes reach the game
 * through RequestAd invoking OnRewarded.
 */
using System;

namespace XiuZhen.Client
{
    public class AdAdaptor
    {
        /// <summary>
        /// Current step of the ad flow. ProcessAd has no case for None, so an idle flow does
        /// nothing until ShowAd sets Preparing.
        /// </summary>
        private static AdStatusType AdStatusType = AdStatusType.None;
        /// <summary>
        /// Value of Data.Helper.GetTimestamp taken when the load was requested, compared against
        /// adTimeout in the Loading case.
        /// </summary>
        private static long timestamp;
        private static bool rewarded;
        private static int failedTimes;
        public static Action OnRewarded;
        /// <summary>
        /// Timeout compared with the difference of two GetTimestamp values, so it uses that
        /// timestamp's unit.
        /// </summary>
        private static int adTimeout = 15000;

        static AdAdaptor()
        {
            // Subscribing in the static constructor connects the SDK callbacks the first time any
            // member of this class is used.
            Ad.OnCallback += AdCallback;
            MessageCenter.AddMsgListener("AdPrepared", AdPrepared);
        }

        public static void AdCallback(string eventName)
        {
            switch (eventName)
            {
                case "onClosed":
                    AdStatusType = AdStatusType.Closed;
                    break;
                case "onRewarded":
                    // Only records the reward; the Closed case of ProcessAd decides what to do
                    // with it.
                    rewarded = true;
                    break;
                case "onStarted":
                    AdStatusType = AdStatusType.Displaying;
                    break;
                case "onAdLoaded":
                    // A load result is ignored unless a load is still pending, so a flow that has
                    // already timed out or been reset is not restarted.
                    if (AdStatusType == AdStatusType.Loading)
                        AdStatusType = AdStatusType.Ready;
                    break;
                case "onAdFailedToLoad":
                    AdStatusType = AdStatusType.Error;
                    break;
            }
        }

        private static void AdPrepared(object obj)
        {

        }

        public static void ShowAd()
        {
            AnalysisAdaptor.AddEvent(AnalysisType.WatchAd);
            // The load itself starts on later ProcessAd calls, and clearing rewarded keeps an
            // earlier ad's reward from counting for this one.
            AdStatusType = AdStatusType.Preparing;
            rewarded = false;
        }

        public static void ProcessAd()
        {
            switch (AdStatusType)
            {
                case AdStatusType.Preparing:
                    // Shows the loading UI one call before the load is requested in the
                    // StartLoading case.
                    UIManager.ShowLoadingUI();
                    AdStatusType = AdStatusType.StartLoading;
                    break;
                case AdStatusType.StartLoading:
                    AdStatusType = AdStatusType.Loading;
                    // Stamped just before LoadAd so the Loading case measures time since the
                    // request.
                    timestamp = Data.Helper.GetTimestamp();
                    Ad.LoadAd();
                    break;
                case AdStatusType.Ready:
                    UIManager.HideLoadingUI();
                    AdStatusType = AdStatusType.Displaying;
                    Ad.ShowAd();
                    break;
                case AdStatusType.Loading:
                    // If more than adTimeout passes with no load event, the load is abandoned and
                    // the flow returns to None.
                    if (Data.Helper.GetTimestamp() - timestamp > adTimeout)
                    {
                        failedTimes++;
                        UIManager.HideLoadingUI();
                        AdStatusType = AdStatusType.None;
                        if (failedTimes >= 1)
                        {
                            failedTimes = 0;
                            RequestAd();
                        }
                        else
                            PopupMessageManager.AddWarning(Constant.FaiedAd);
                    }
                    break;
                case AdStatusType.Error:
                    failedTimes++;
                    UIManager.HideLoadingUI();
                    AdStatusType = AdStatusType.None;
                    if (failedTimes >= 1)
                    {
                        failedTimes = 0;
                        RequestAd();
                    }
                    else
                        PopupMessageManager.AddWarning(Constant.FaiedAd);
                    break;
                case AdStatusType.Closed:
                    AdStatusType = AdStatusType.None;
                    UIManager.HideLoadingUI();

                    // A rewarded close calls RequestAd. An unrewarded close counts a failure and
                    // shows a warning, so a second unrewarded close in a row also reaches
                    // RequestAd with the counter reset.
                    if (rewarded || failedTimes >= 1)
                    {
                        failedTimes = 0;
                        RequestAd();
                    }
                    else
                    {
                        failedTimes++;
                        PopupMessageManager.AddWarning(Constant.FaiedAd);
                    }
                    break;
            }
        }

        private static void RequestAd()
        {
            // OnRewarded may have no subscriber, and then nothing is called.
            if (OnRewarded != null)
                OnRewarded.Invoke();
        }
    }
}
