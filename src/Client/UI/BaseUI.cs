/*
 * Provides the shared lifecycle for UI panels. Start binds an optional return button, runs the
 * subclass StartCore, fills content and subscribes to refresh messages, and Destroy removes those
 * subscriptions again. While active, Update runs each frame: it calls UpdateCore only while
 * NeedUpdate is set, fires timed repeat actions and a one-shot "action" value, and then updates
 * child UIs. Callers pass data through a string-keyed value bag, setting values before Start so
 * StartCore can read them, and child UIs go into a locked pending list that is copied into a
 * snapshot each frame. FeatureItemUI builds on this to show one upgradeable buff entry with level
 * gating, an exp cost and a countdown until the upgrade is affordable.
 */
using XiuZhen.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XiuZhen.Client.UI;

namespace XiuZhen.Client.UI
{
    /// <summary>
    /// Subclasses fill in the Core hooks. The public Start, Update and Destroy wrappers catch and
    /// log exceptions, so a failing panel does not stop its caller.
    /// </summary>
    public abstract class BaseUI:IUI
    {
        #region Fields or Properties

        protected Transform content;
        public Transform Content { get => content; set => content = value; }
        /// <summary>
        /// Update applies this flag to the GameObject each frame, so SetActive takes effect on the
        /// next Update rather than immediately.
        /// </summary>
        private bool active = true;
        /// <summary>
        /// While true, the next Update calls UpdateCore. FeatureItemUI clears it after one pass,
        /// and the "UINeedUpdated" message sets it again.
        /// </summary>
        public bool NeedUpdate = true;

        private GameObject gameObject;
        /// <summary>
        /// A parent's Update reads this flag: a child with it set is destroyed and dropped from the
        /// parent's pending list.
        /// </summary>
        public bool Destroyed = false;
        private Vector2 lastPos = new Vector2();

        #region Updator
        protected Button returnButton;
        /// <summary>
        /// Holds parameters set by creators and the countdown state. Get returns the type default
        /// for missing keys.
        /// </summary>
        private Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// Timers keyed by name. Update advances them by frame time and rebuilds this dictionary
        /// without entries flagged Destroyed.
        /// </summary>
        private Dictionary<string, RepeatAction> repeatActions = new Dictionary<string, RepeatAction>();
        #endregion

        #region SubUI Support
        /// <summary>
        /// Update iterates subUIs, a per-frame snapshot. tempSubUIs is the live list that the
        /// attach and create helpers add to under locker.
        /// </summary>
        private List<IUI> subUIs;
        private List<IUI> tempSubUIs;
        /// <summary>
        /// Guards tempSubUIs between the adding helpers and the snapshot copy made in Update.
        /// </summary>
        object locker = new object();
        #endregion
        #endregion

        #region Constructor
        public BaseUI()
        {
            subUIs = new List<IUI>();
            tempSubUIs = new List<IUI>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shortcuts to the global state used by the cost, buff and level checks below.
        /// </summary>
        public Player Player { get { return Global.Player; } }
        public Universe Universe { get { return Global.Universe; } }
        /// <summary>
        /// Destroys the GameObject, runs the subclass cleanup, destroys pending child UIs and
        /// removes the two message listeners that Start registered.
        /// </summary>
        public void Destroy()
        {
            try
            {
                GameObject.Destroy(gameObject);
                DestroyCore();
                foreach (BaseUI u in tempSubUIs)
                {
                    u.Destroy();
                }
                // Unsubscribes the content message only when the subclass names one, matching the
                // check in Start.
                if (!string.IsNullOrEmpty(ContentUpdateMessage))
                    MessageCenter.RemoveMsgListener(ContentUpdateMessage, FillContent);
                MessageCenter.RemoveMsgListener("UINeedUpdated", NeedUpdateUI);
            }
            catch (Exception ex)
            {
                LogManager.Log(GetType().FullName + ".destroy() " + ex.Message + ex.StackTrace);
            }
        }

        protected abstract void StartCore();

        /// <summary>
        /// StartCore runs inside this method, so callers must Set any values it reads before
        /// calling Start.
        /// </summary>
        public void Start()
        {
            try
            {
                // The return button is wired before StartCore, so subclasses already find it set.
                // Clicking it hides this UI through UIManager.
                if (IsReturnable)
                {
                    returnButton = GetChildComponent<Button>("ButtonReturn");
                    returnButton.onClick.AddListener(() => UIManager.HideIUI(this));
                }
                
                StartCore();
                // This is the initial fill. After it, FillContent also runs whenever
                // ContentUpdateMessage is broadcast.
                FillContent(null);
                if (!string.IsNullOrEmpty(ContentUpdateMessage))
                    MessageCenter.AddMsgListener(ContentUpdateMessage, FillContent);
                MessageCenter.AddMsgListener("UINeedUpdated", NeedUpdateUI);
            }
            catch (Exception ex)
            {
                LogManager.Log(GetType().FullName + ".start() " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Drives the UI each frame. While active it runs the shared managers, the gated
        /// UpdateCore, the repeat timers, the one-shot action and then each child's Update. While
        /// inactive, only the GameObject state is applied.
        /// </summary>
        public void Update()
        {
            try
            {
                // Applied every frame, so SetActive(false) hides the object on the next Update and
                // skips everything below.
                gameObject.SetActive(active);
                if (active)
                {
                    // Each active UI pumps these managers, children included, so they can run
                    // several times in one frame.
                    PopupMessageManager.ProcessMessages();
                    AnalysisAdaptor.ExecuteEvents();
                    AdAdaptor.ProcessAd();
                    if (NeedUpdate)
                    {
                        // In the editor, each UpdateCore pass is timed, and any pass longer than 1
                        // ms is logged with the UI type.
                        if (Application.isEditor)
                        {
                            Stopwatch s = Stopwatch.StartNew();
                            UpdateCore();
                            s.Stop();
                            if (s.ElapsedMilliseconds > 1)
                            {
                                LogManager.Log(this.GetType().ToString() + " - Spend:" + s.ElapsedMilliseconds + "ms");
                            }
                        }
                        else
                            UpdateCore();
                    }

                    // The dictionary is rebuilt rather than having entries removed during
                    // enumeration. Entries flagged by RemoveRepeat, even from inside their own
                    // action, are dropped here after this pass.
                    Dictionary<string, RepeatAction> keptRepeats = new Dictionary<string, RepeatAction>();
                    foreach (var r in repeatActions)
                    {
                        r.Value.Elapsed += Time.deltaTime;
                        // Elapsed starts at Seconds, so an action fires on its first frame. With
                        // Seconds 1 and 0.4 s frames it fires again on the third frame after that
                        // (1.2 >= 1), and the reset to zero discards the 0.2 s overshoot.
                        if (r.Value.Elapsed >= r.Value.Seconds)
                        {
                            r.Value.Elapsed = 0.0f;
                            r.Value.Action.Invoke();
                        }
                        if (!r.Value.Destroyed)
                        {
                            keptRepeats.Add(r.Key, r.Value);
                        }
                    }
                    repeatActions = keptRepeats;

                    // The key is removed before the action is invoked, so the action runs once. If
                    // the action Sets a new "action", that one runs on the next frame.
                    var action = Get<Action>("action");
                    if (action != null)
                    {
                        values.Remove("action");
                        action();
                    }

                    // Pending children that report Destroyed, or whose GameObject compares equal
                    // to null after Unity destroys it, are destroyed and removed. Stepping i back
                    // keeps the element shifted into slot i from being skipped.
                    lock (locker)
                    {
                        for (int i = 0; i < tempSubUIs.Count; i++)
                        {
                            var sub = (BaseUI)tempSubUIs[i];
                            if (sub.Destroyed || sub.gameObject == null)
                            {
                                sub.Destroy();
                                tempSubUIs.Remove(sub);
                                i--;
                            }
                        }
                        // The snapshot is iterated outside the lock, so children added during a
                        // child's Update only join on the next frame.
                        subUIs.Clear();
                        subUIs.AddRange(tempSubUIs);
                    }

                    foreach (BaseUI sub in subUIs)
                    {
                        sub.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                // A throwing pass stops UpdateCore from running again until NeedUpdate is set
                // back, for example by the "UINeedUpdated" message.
                NeedUpdate = false;
                LogManager.Log(GetType().FullName + ".update() " + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Listener for the "UINeedUpdated" broadcast. The argument is ignored.
        /// </summary>
        public void NeedUpdateUI(object obj)
        {
            NeedUpdate = true;
        }

        /// <summary>
        /// Existing children are removed first, so FillContentCore always starts from an empty
        /// container. Nothing happens while content is unset.
        /// </summary>
        public void FillContent(object obj)
        {
            if (content != null)
            {
                UIManager.RemoveChildren(content);
                FillContentCore();
            }
        }

        /// <summary>
        /// Override to return true so that Start binds the child named "ButtonReturn" as a return
        /// button.
        /// </summary>
        protected virtual bool IsReturnable
        {
            get { return false; }
        }

        public virtual bool IsMain()
        {
            return false;
        }

        /// <summary>
        /// Names a MessageCenter message that triggers FillContent. An empty name means no
        /// subscription.
        /// </summary>
        protected virtual string ContentUpdateMessage
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Looks up the current amount of the resource from the player or universe and returns the
        /// cost coloured green when affordable and red otherwise, optionally prefixed with the
        /// resource name. For example, a DaoHang count of 80 against a cost of 100 gives a red
        /// "100".
        /// </summary>
        protected string GetCostMessage(ResourceType resourceType, long cost, bool needUnit = false)
        {
            long current = 0;
            switch (resourceType)
            {
                // Exp, LingShi and any unlisted type keep current at 0, so their cost shows green
                // only when the cost is 0 or less.
                case ResourceType.Exp:
                    break;
                case ResourceType.DaoXin:
                    current = Player.DaoXin.TotalRequestedCount;
                    break;
                case ResourceType.XianYuan:
                    current = Player.XianYuan.TotalCount;
                    break;
                case ResourceType.DaoHang:
                    current = Player.DaoHang.Count;
                    break;
                case ResourceType.ShiDaoJiFen:
                    current = Player.ShiDao.JiFen;
                    break;
                case ResourceType.DunWuDian:
                    current = Player.DunWuDian;
                    break;
                case ResourceType.DaoYin:
                    current = Player.DaoYin.TotalDaoYin;
                    break;
                case ResourceType.QianNeng:
                    current = Player.DaoYin.TotalQianNeng;
                    break;
                case ResourceType.QiLing:
                    current = Player.Materials.QiLing;
                    break;
                case ResourceType.QiangHuaShi:
                    current = Player.Materials.QiangHuaShi;
                    break;
                case ResourceType.ChuDao:
                    current = Player.WorldBoss.ChuDao;
                    break;
                case ResourceType.JieYuan:
                    current = Player.WorldBoss.JieYuan;
                    break;
                case ResourceType.GongDe:
                    current = Player.GongDe;
                    break;
                case ResourceType.YaoHun:
                    current = Player.YuDao.YaoHun;
                    break;
                case ResourceType.NeiDan:
                    current = Player.YuDao.NeiDan;
                    break;
                case ResourceType.LingShi:
                    break;
                case ResourceType.HunYuanShi:
                    current = Player.Materials.HunYuanShi;
                    break;
                case ResourceType.UniversePower:
                    current = Universe.TotalPower;
                    break;
                case ResourceType.UniverseLife:
                    current = Universe.TotalLife;
                    break;
                case ResourceType.UniverseHuman:
                    current = Universe.TotalHuman;
                    break;
                case ResourceType.UniverseCultivator:
                    current = Universe.TotalCultivator;
                    break;
                case ResourceType.UniverseShang:
                    current = Universe.TotalShang;
                    break;
                case ResourceType.UniverseFaith:
                    current = Universe.TotalFaith;
                    break;
                case ResourceType.UniverseJieLing:
                    current = Universe.TotalJieLing;
                    break;
            }
            var resource = string.Empty;
            if (needUnit)
                resource = Constant.GetResourceName(resourceType);
            if (current >= cost)
            {
                return resource + Helper.GetColoredText(string.Format("{0}", cost), Colors.Green);
            }
            else
            {
                return resource + Helper.GetColoredText(string.Format("{0}", cost), Colors.Red);
            }
        }

        /// <summary>
        /// Passes the duration through BuffHelper's time buff for the current player and universe.
        /// </summary>
        protected long GetMillisecondsByTimeRatio(double milliseconds)
        {
            return BuffHelper.GetTimeBuff(Player, Universe, milliseconds);
        }

        /// <summary>
        /// Colours the required amount green when current meets it and red otherwise. The current
        /// value itself is not shown.
        /// </summary>
        protected string GetValidateMessage(long current, long required)
        {
            string color = (current >= required ? XiuZhen.Data.Colors.Green : XiuZhen.Data.Colors.Red);
            return Helper.GetColoredText(required.ToString(), color);
        }

        protected void SetButtonCompleteStatus(Button button, bool isCompleted)
        {
            // Colour tags and full-width exclamation marks are stripped first, so repeated calls
            // never stack markers. An incomplete button then gets a single blue "！" suffix, and a
            // completed one keeps plain text.
            var text = Regex.Replace(button.GetChildComponent<Text>("Text").text, "</?color[^>]*>", string.Empty).Replace("！", string.Empty);
            if (!isCompleted)
            {
                text = Helper.GetColoredText(text + "！", Colors.Blue);
            }
            button.GetChildComponent<Text>("Text").text = text;
        }

        /// <summary>
        /// Optional values left null stay null on the request model before it is sent through
        /// NetworkManager.
        /// </summary>
        protected void SendCommonRequest(short requestType, int? id = null, int? count = null, int? quality = null)
        {
            var model = new CommonRequestModel(requestType);
            model.Id = id;
            model.Count = count;
            model.Quality = quality;
            NetworkManager.Send(model);
        }

        protected void SendCommonRequest(short requestType, string name, int? id = null, int? count = null, int? quality = null)
        {
            var model = new CommonRequestModel(requestType);
            model.Name = name;
            model.Id = id;
            model.Count = count;
            model.Quality = quality;
            NetworkManager.Send(model);
        }

        /// <summary>
        /// A startTime of 0 means nothing is running, and the bar is hidden. Otherwise elapsed time
        /// is now minus startTime and the total is scaled by the time buff. For example, a start
        /// 10,000 ms ago with a total of 60,000 and no buff sets the bar to 10,000 of 60,000.
        /// </summary>
        protected void UpdateProgressBar(ProgressBarUI progressBar, long startTime, long total, Action finishedAction)
        {
            if (startTime != 0)
            {
                var current = Helper.GetTimestamp() - startTime;
                total = BuffHelper.GetTimeBuff(Player, Universe, total);
                progressBar.Initialize(current, total, false);
                // The finish handler is attached only while none is set, so calling this on every
                // refresh does not stack handlers.
                if (progressBar.OnFinished == null)
                {
                    progressBar.OnFinished += finishedAction;
                }
            }
            else
            {
                progressBar.SetActive(false);
            }
        }

        /// <summary>
        /// Works like the overload above but reads the start time from the task and uses total as
        /// given, with no time buff. A null task hides the bar.
        /// </summary>
        protected void UpdateProgressBar(ProgressBarUI progressBar, XiuZhenTask task, long total, Action finishedAction)
        {
            if (task != null)
            {
                var current = Helper.GetTimestamp() - task.StartTime;
                progressBar.Initialize(current, total, false);
                if (progressBar.OnFinished == null)
                {
                    progressBar.OnFinished += finishedAction;
                }
            }
            else
            {
                progressBar.SetActive(false);
            }
        }

        /// <summary>
        /// The title and rewards are Set before Start because StartCore reads them. The dialog is
        /// then shown through UIManager.
        /// </summary>
        protected void DisplayMessageResult(string title, string message)
        {
            var ui = UIManagerAdaptor.LoadUI<RewardsDialogUI>();
            ui.Set("title", title);
            ui.Set("rewards", message);
            ui.Start();
            UIManager.ShowIUI(ui);
        }

        protected void SendRequest(DataModel model)
        {
            NetworkManager.Send(model);
        }

        /// <summary>
        /// Treats a mostly horizontal release more than 5 units to the right of the recorded press
        /// point as a return swipe and hides this UI.
        /// </summary>
        private void ProcessReturnGesture()
        {
            if (Input.GetMouseButtonDown(0))
            {
                lastPos = Input.mousePosition;
            }
            else if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                lastPos = Input.GetTouch(0).deltaPosition;
            }

            if (Input.GetMouseButtonUp(0))
            {
                var pos = (Vector2)Input.mousePosition;
                Vector2 totalDelta = pos - lastPos;
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y))
                {
                    if (totalDelta.x > 5.0f)
                    {
                        UIManager.HideIUI(this);
                    }
                }
            }
            else if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                var pos = Input.GetTouch(0).deltaPosition;
                Vector2 totalDelta = pos - lastPos;
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y))
                {
                    if (totalDelta.x > 5.0f)
                    {
                        UIManager.HideIUI(this);
                    }
                }
            }
        }

        public static string GetLevelName(int level, LevelType type)
        {
            return Helper.GetLevelName(level, type);
        }

        /// <summary>
        /// Colours the demand by comparison with current. For example, demand 10 with current 4
        /// gives a red "10", and current 10 gives a green one.
        /// </summary>
        protected virtual string GetCountValue(long demand, long current)
        {
            string value = demand.ToString();
            if (current < demand)
            {
                value = Helper.GetColoredText(value, Colors.Red);
            }
            else
            {
                value = Helper.GetColoredText(value, Colors.Green);
            }
            return value;
        }


        protected virtual void DestroyCore() { }

        protected virtual void UpdateCore() { }
        protected virtual void FillContentCore() { }
        public virtual UIShowMode GetShowMode()
        {
            return UIShowMode.HideOther;
        }

        public virtual UIHideMode GetHideMode()
        {
            return UIHideMode.Destroy;
        }

        public void SetGameObject(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public bool GetActive()
        {
            return active;
        }

        /// <summary>
        /// Only stores the flag. The next Update applies it to the GameObject.
        /// </summary>
        public void SetActive(bool active)
        {
            this.active = active;
        }

        public T GetChildComponent<T>(string childName) where T : Component
        {
            return UIManager.GetChildComponent<T>(this.gameObject, childName);
        }

        public GameObject GetChildComponent(string childName)
        {
            return UIManager.GetChildComponent(this.gameObject, childName);
        }

        /// <summary>
        /// Wraps an existing child GameObject in a new UI of type T, which needs a parameterless
        /// constructor. The new UI is started and then queued under the lock, so the next Update
        /// adopts it as a child.
        /// </summary>
        public T AttachUIToChild<T>(string childName) where T : IUI
        {
            T ui = Activator.CreateInstance<T>();

            GameObject childObject = UIManager.GetChildComponent(this.gameObject, childName);
            ui.SetGameObject(childObject);
            ui.Start();

            lock (locker)
            {
                tempSubUIs.Add(ui);
            }

            return ui;
        }

        /// <summary>
        /// Does nothing when parent already has a child with this name, so repeated calls leave one
        /// instance. The action runs after parenting but before Start, so it can Set values that
        /// StartCore reads, such as the "jinDi" value MiJingItemUI expects.
        /// </summary>
        public void CreateChildUIFromPrefab<T>(Transform parent, string name, Action<T> action) where T : BaseUI
        {
            GameObject child = UIManager.GetChildComponent(parent.gameObject, name);
            if (child == null)
            {
                var ui = UIManagerAdaptor.LoadUI<T>();
                lock (locker)
                {
                    tempSubUIs.Add(ui);
                }
                ui.GetGameObject().name = name;
                ui.GetGameObject().transform.SetParent(parent, false);
                if (action == null)
                {

                }
                else
                    action(ui);
                ui.Start();
            }
        }

        /// <summary>
        /// Unlike the named overload, this always loads a new instance. The action again runs
        /// before Start.
        /// </summary>
        public void CreateChildUIFromPrefab<T>(Transform parent, Action<T> action) where T : IUI
        {
            var ui = UIManagerAdaptor.LoadUI<T>();
            lock (locker)
            {
                tempSubUIs.Add(ui);
            }
            
            ui.GetGameObject().transform.SetParent(parent, false);
            if (action == null)
            {

            }
            else
                action(ui);
            ui.Start();
        }


        /// <summary>
        /// Adds the key or overwrites its value.
        /// </summary>
        public void Set(string key, object value)
        {
            if (values.ContainsKey(key))
            {
                values[key] = value;
            }
            else
            {
                values.Add(key, value);
            }
        }

        /// <summary>
        /// Missing keys return default(T), such as null, 0 or false. A stored value of another type
        /// throws on the cast.
        /// </summary>
        public T Get<T>(string key)
        {
            if (values.ContainsKey(key))
                return (T)values[key];
            else
                return default(T);
        }

        /// <summary>
        /// Shows UI T only when the player's level reaches requiredLevel. Otherwise it posts a
        /// level warning.
        /// </summary>
        public void ShowUI<T>(int requiredLevel = 1)
        {
            if (Player.Level < requiredLevel)
            {
                PopupMessageManager.AddWarning(Constant.GetLevelNotEnough(requiredLevel));
            }
            else
            {
                UIManagerAdaptor.ShowUI<T>();
            }
        }

        /// <summary>
        /// Routes through the full overload with empty tips, so a valid request is sent at once
        /// with only the name set.
        /// </summary>
        public void ProcessCommonRequest(ValidationResult result, short requestType, string name)
        {
            ProcessCommonRequest(result, string.Empty, requestType, null, null, null, name);
        }

        public void ProcessCommonRequest(ValidationResult result, short requestType, int? id = null, int? count = null, int? quality = null)
        {
            ProcessCommonRequest(result, string.Empty, requestType, id, count, quality);
        }

        /// <summary>
        /// Invalid results only post their message. Valid ones are sent at once when tips is empty,
        /// or only after the player confirms an OK/Cancel dialog when tips is given.
        /// </summary>
        public void ProcessCommonRequest(ValidationResult result, string tips, short requestType, int? id = null, int? count = null, int? quality = null, string name = null)
        {
            if (result.IsValidated)
            {
                if (string.IsNullOrEmpty(tips))
                {
                    SendCommonRequest(requestType, name, id, count, quality);
                }
                else
                {
                    UIManager.ShowNormalDialog(tips, DialogButtons.OkCancel, delegate
                    {
                        SendCommonRequest(requestType, name, id, count, quality);
                    });
                }
            }
            else
            {
                PopupMessageManager.AddWarning(result.Message);
            }
        }

        /// <summary>
        /// Follows the same validate-and-confirm flow but runs an arbitrary action instead of
        /// sending a request.
        /// </summary>
        public void ProcessCommonRequest(ValidationResult result, string tips, Action action)
        {
            if (result.IsValidated)
            {
                if (string.IsNullOrEmpty(tips))
                {
                    action();
                }
                else
                {
                    UIManager.ShowNormalDialog(tips, DialogButtons.OkCancel, delegate
                    {
                        action();
                    });
                }
            }
            else
            {
                PopupMessageManager.AddWarning(result.Message);
            }
        }

        /// <summary>
        /// Replaces any timer with the same key. Elapsed starts equal to seconds, so the first
        /// Update afterwards runs the action immediately.
        /// </summary>
        public void AddRepeat(string key, Action action, float seconds)
        {
            repeatActions[key] = new RepeatAction()
            {
                Action = action,
                Seconds = seconds,
                Elapsed = seconds
            };
        }

        /// <summary>
        /// Only flags the entry, so the dictionary stays unchanged while Update may be enumerating
        /// it, as when called from inside a running action. Update drops flagged entries after its
        /// loop.
        /// </summary>
        public void RemoveRepeat(string key)
        {
            if (repeatActions.ContainsKey(key))
            {
                repeatActions[key].Destroyed = true;
            }
        }

        /// <summary>
        /// The countdown state lives in the value bag under fixed keys and the timer key
        /// "updateButton", so each UI runs at most one countdown and a new call replaces the
        /// previous one. A non-positive start or total restores the saved text and stops the timer.
        /// </summary>
        protected void UpdateCountDownText(long startTime, long totalMiliSeconds, Text textComponent, Action callback = null)
        {
            Set("originalComponentValue", textComponent.text);
            if (totalMiliSeconds <= 0 || startTime <= 0)
            {
                textComponent.text = Get<string>("originalComponentValue");
                RemoveRepeat("updateButton");
            }
            else
            {
                Set("startTime", startTime);
                Set("totalMiliSeconds", totalMiliSeconds);
                Set("textComponent", textComponent);
                Set("callback", callback);
                AddRepeat("updateButton", UpdateButtonTime, 1);
            }
        }

        private void UpdateButtonTime()
        {
            var startTime = Get<long>("startTime");
            var total = Get<long>("totalMiliSeconds");
            var textComponent = Get<Text>("textComponent");
            var diff = Helper.GetTimestamp() - startTime;
            // Remaining seconds are truncated. A total of 65,000 ms with 2,500 ms elapsed gives
            // 62.5, shown as 62.
            var seconds = (long)((total - diff) / 1000.0);
            // At zero, the saved text is restored, the timer is flagged for removal and the
            // optional callback runs.
            if (seconds <= 0)
            {
                textComponent.text = Get<string>("originalComponentValue");
                RemoveRepeat("updateButton");
                var callback = Get<Action>("callback");
                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                textComponent.text = Helper.GetTimeFormat(seconds);
            }
        }
        #endregion
    }

    /// <summary>
    /// Row for one buff feature entry. FeatureType and the "dataId" value must be set before Start,
    /// because StartCore uses them to find the feature and its data row.
    /// </summary>
    public abstract class FeatureItemUI : BaseUI
    {
        #region Properties
        public string ActionCallbackType { get; set; }
        public FeatureType FeatureType { get; set; }
        #endregion
        #region Methods
        protected override void StartCore()
        {
            player = Global.Player;
            dataId = Get<int>("dataId");
            feature = Helper.GetBaseFeature(player, FeatureType);
            content = GetChildComponent<Transform>("ContentItem");
            lockPanel = GetChildComponent<Transform>("HideItem");
            noticeText = GetChildComponent<Text>("TextNotice");
            nameText = GetChildComponent<Text>("TextName");
            countText = GetChildComponent<Text>("TextCount");
            actionButton = GetChildComponent<Button>("ButtonAction");
            actionButtonText = actionButton.GetChildComponent<Text>("Text");
            buffText = GetChildComponent<Text>("TextBuff");
            costText = GetChildComponent<Text>("TextCost");

            actionButton.onClick.AddListener(Action);

            var buffFeatures = Helper.GetBuffFeatures(FeatureType);
            data = buffFeatures.Find(d => d.Id == dataId);
            // Below RequiredLevel, the content is hidden and the lock panel with the unlock notice
            // is shown. Otherwise the reverse applies.
            content.gameObject.SetActive(player.Level >= data.RequiredLevel);
            lockPanel.gameObject.SetActive(player.Level < data.RequiredLevel);
            noticeText.text = Helper.GetPlayerLevelName(data.RequiredLevel) + "开启";
            nameText.text = GetName(data);
        }

        protected virtual string NoBuffDescription
        {
            get { return Constant.NoBuffDescription; }
        }

        protected virtual string FullBuffDescription
        {
            get { return Constant.FullBuffDescription; }
        }

        protected virtual string NoLevelName
        {
            get { return Constant.NoLevelName; }
        }

        protected virtual string ActionName
        {
            get { return Constant.Upgrade; }
        }

        protected virtual string GetLevelName(int level)
        {
            return string.Empty;
        }

        protected virtual string GetName(BuffFeatureData data)
        {
            return Helper.GetColoredText(data.Name, data.ColorId);
        }

        /// <summary>
        /// Refreshes the button, cost, count and buff texts from the player's made-item count. It
        /// then clears NeedUpdate, so it runs once per "UINeedUpdated" broadcast.
        /// </summary>
        protected override void UpdateCore()
        {
            // Re-enables the button that Action disabled when it sent a request.
            actionButton.enabled = true;
            var madeItem = feature.MadeItems.Get(dataId);
            var current = 0;
            if (madeItem != null)
            {
                current = madeItem.Value;
            }
            // The level gate applies only to rows with RequiredLevel above 200 and rises with each
            // upgrade. RequiredLevel 210 with 3 upgrades needs level 213, so a level-212 player
            // sees the level-short text.
            if (data.RequiredLevel + current > player.Level && data.RequiredLevel > 200)
            {
                actionButtonText.text = Constant.LevelNotEnough;
                lowLevel = true;
            }
            else
            {
                actionButtonText.text = ActionName;
                lowLevel = false;
            }

            // At MaxCount, the button is hidden and the full text is shown. A true "hideStatus"
            // value also hides the whole row, while a missing one reads as false and keeps it
            // visible.
            if (current == data.MaxCount)
            {
                actionButton.gameObject.SetActive(false);
                costText.text = FullBuffDescription;
                SetActive(!Get<bool>("hideStatus"));
            }
            else
            {
                var exp = Helper.GetUpgradeExp(Helper.GetBuffFeatures(FeatureType), data, dataId, current);
                var cost = Global.GetExpDisplayString(exp, Colors.Green);
                costText.text = string.Format("消耗{0}", cost);
            }
            countText.text = BuildDescription(current, data.MaxCount);
            if (feature.SingleBuffString.ContainsKey(dataId))
            {
                buffText.text = feature.SingleBuffString[dataId];
            }
            else
            {
                buffText.text = NoBuffDescription;
            }

            // When the entry is neither maxed nor level-gated, the button label counts down, from
            // now, until current exp covers the next upgrade cost under the exp buff.
            if (current != data.MaxCount && !lowLevel)
            {
                var expCost = Helper.GetUpgradeExp(Helper.GetBuffFeatures(FeatureType), data, dataId, current);
                var totalMiliSeconds = Global.GetExpCostMilliseconds(player.Exp.CurrentExp, expCost, BuffHelper.GetExpBuff(Player, Universe));
                UpdateCountDownText(Helper.GetTimestamp(), totalMiliSeconds, actionButtonText);
            }
            NeedUpdate = false;
        }

        /// <summary>
        /// Uses the subclass level name when one exists, otherwise "current/max" such as "3/10". A
        /// negative count gives NoLevelName.
        /// </summary>
        private string BuildDescription(int currentCount, int maxCount)
        {
            if (currentCount >= 0)
            {
                string displayText = GetLevelName(currentCount);
                if (string.IsNullOrEmpty(displayText))
                {
                    displayText = string.Format("{0}/{1}", currentCount, maxCount);
                }
                return displayText;
            }
            return NoLevelName;
        }

        /// <summary>
        /// Takes the current upgrade level, or 0 once maxed, repeats the level gate from UpdateCore
        /// and checks exp. It then sends an UpgradePractice request with the row id and the feature
        /// type in Count, and the button stays disabled until the next UpdateCore.
        /// </summary>
        private void Action()
        {
            var level = 0;
            var item = feature.MadeItems.Get(dataId);
            if (item != null && item.Value < data.MaxCount)
            {
                level = item.Value;
            }
            if ((data.RequiredLevel + level) > player.Level && data.RequiredLevel > 200)
            {
                PopupMessageManager.AddWarning(Constant.GetLevelNotEnough(data.RequiredLevel+level));
            }
            else
            {
                var exp = Helper.GetUpgradeExp(Helper.GetBuffFeatures(FeatureType), data, dataId, level);
                if (player.Exp.CurrentExp >= exp)
                {
                    actionButton.enabled = false;
                    var model = new CommonRequestModel(RequestType.UpgradePractice);
                    model.Id = dataId;
                    model.Count = (int)FeatureType;
                    NetworkManager.Send(model);
                }
                else
                {
                    PopupMessageManager.AddWarning(Constant.ExpNotEnough);
                }

            }
        }
        #endregion

        #region Fields
        private int dataId;
        /// <summary>
        /// Set by UpdateCore when the level gate blocks upgrading. While set, it suppresses the
        /// countdown.
        /// </summary>
        private bool lowLevel;
        private Text nameText;
        private Text countText;
        private Text costText;
        private Text buffText;
        private Text noticeText;
        private Text actionButtonText;
        private Button actionButton;
        private Transform content;
        private Transform lockPanel;
        private BuffFeatureData data;
        private BaseFeature feature;
        private Player player;
        #endregion
    }

}
