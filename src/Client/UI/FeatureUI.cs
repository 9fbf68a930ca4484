/*
 * Builds a screen for one feature type: a tab for each reachable location that has buff items, a
 * scrolling list of rows of type T for the selected tab, and panels showing points, buff text and
 * experience. StartCore caches the player and feature and wires every widget once. FillContentCore
 * creates the tabs into allLocations. Picking a tab calls LocationSelected, which records the
 * selection, rebuilds the rows and sets NeedUpdate so UpdateCore refreshes the texts. The hide
 * toggle is saved per FeatureType in player config and, when on, hides tabs and rows whose items
 * are all made to their maximum count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    /// <summary>
    /// T is the row prefab created for each buff item. Subclasses supply FeatureType and may
    /// override the names and the two function buttons.
    /// </summary>
    public abstract class FeatureUI<T> : BaseUI
        where T : FeatureItemUI
    {
        private Button ganWuButton;
        /// <summary>
        /// Id of the selected tab. It stays 0 until LocationSelected runs, so UpdateCore shows
        /// NoBuffDescription unless the feature's buff map has key 0.
        /// </summary>
        private int locationId;
        private InputField inputField;
        private NumberSelectorUI numberSelectorUI;
        private ScrollRect scrollView;
        /// <summary>
        /// Tabs recorded by FillContentCore. ShowHideFullLocations finds them by their "locationId"
        /// and never hides the last entry.
        /// </summary>
        private List<TabToggleButtonUI> allLocations;

        private Text expText;
        private Text dunWuText;
        private Text buffText;
        private Toggle hideFullToggle;
        
        /// <summary>
        /// Null until the first LocationSelected call.
        /// </summary>
        private TabToggleButtonUI selectedLocation;
        private BaseFeature feature;
        private Player player;
        protected Button Function1Button;
        protected Button Function2Button;
        

        protected abstract FeatureType FeatureType { get; }

        protected virtual string NoBuffDescription
        {
            get
            {
                return Constant.NoBuffDescription;
            }
        }

        protected virtual string FullBuffDescription
        {
            get
            {
                return Constant.FullBuffDescription;
            }
        }

        protected virtual string FeatureName
        {
            get
            {
                return Constant.GetFeatureName(FeatureType);
            }
        }

        protected virtual string FeatureSubName
        {
            get
            {
                return Constant.GetFeatureSubName(FeatureType);
            }
        }

        protected virtual string FeatureSubLevel
        {
            get
            {
                return Constant.GetFeatureSubLevel(FeatureType);
            }
        }

        /// <summary>
        /// Empty by default, which hides Function1Button in StartCore. Overriding it both shows and
        /// labels the button.
        /// </summary>
        protected virtual string Function1Name
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same rule as Function1Name, for Function2Button.
        /// </summary>
        protected virtual string Function2Name
        {
            get
            {
                return string.Empty;
            }
        }

        protected override bool IsReturnable
        {
            get => true;
        }

        /// <summary>
        /// Passes locations whose Id is at most the player's current location id. With current id
        /// 3, ids 1 to 3 pass and 4 does not.
        /// </summary>
        private bool FilterVisibleLocation(LocationData l)
        {
            return l.Id <= player.GetLocationId();
        }

        /// <summary>
        /// Caches player and feature first, because every later method reads them.
        /// </summary>
        protected override void StartCore()
        {
            player = Global.Player;
            feature = Helper.GetBaseFeature(player, FeatureType);

            Content = GetChildComponent<Transform>("TabBarToggleGroupWeiMian/GirdLayout/Viewport/Content");

            Function1Button = GetChildComponent<Button>("ButtonFunction1");
            Function1Button.onClick.AddListener(Function1ButtonClick);
            Function1Button.gameObject.SetActive(!string.IsNullOrEmpty(Function1Name));

            Function2Button = GetChildComponent<Button>("ButtonFunction2");
            Function2Button.onClick.AddListener(Function2ButtonClick);
            Function2Button.gameObject.SetActive(!string.IsNullOrEmpty(Function2Name));

            dunWuText = GetChildComponent<Text>("TextDunWu");
            inputField = GetChildComponent<InputField>("NumberSelector/InputField");
            ganWuButton = GetChildComponent<Button>("ButtonGanWu");
            numberSelectorUI = AttachUIToChild<NumberSelectorUI>("NumberSelector");

            scrollView = GetChildComponent<ScrollRect>("PanelContent/ScrollViewVertical");
            buffText = GetChildComponent<Text>("PanelBuff/TextBuff");

            expText = GetChildComponent<Text>("PanelExp/TextExp");

            hideFullToggle = GetChildComponent<Toggle>("PanelItemTitle/ToggleOption");
            hideFullToggle.onValueChanged.AddListener(HideStatusChanged);

            GetChildComponent<Text>("ButtonFunction1/Text").text = Function1Name;
            GetChildComponent<Text>("ButtonFunction2/Text").text = Function2Name;

            GetChildComponent<Text>("Header/TextName").text = FeatureName;
            GetChildComponent<Text>("PanelBuff/TextName").text = FeatureName;
            GetChildComponent<Text>("PanelItemTitle/TextName").text = FeatureSubName;
            GetChildComponent<Text>("PanelItemTitle/TextCount").text = FeatureSubLevel;

            // Restores the last count that GanWuClick sent.
            inputField.text = Global.DunWuDianSelected.ToString();
            ganWuButton.onClick.AddListener(GanWuClick);
        }

        /// <summary>
        /// Runs ApplyHideSetting on each update. Assigning Toggle.isOn fires onValueChanged when
        /// the value changes, so a changed saved flag reaches HideStatusChanged. The selector range
        /// is capped at the player's current points.
        /// </summary>
        protected override void UpdateCore()
        {
            ApplyHideSetting();
            numberSelectorUI.SetRange(0, player.DunWuDian);
            dunWuText.text = player.DunWuDian.ToString();
            // Buff text comes from the feature's per-location map, with a fallback when the
            // selected location has no entry.
            if (feature.LocationsBuffString.ContainsKey(locationId))
            {
                buffText.text = feature.LocationsBuffString[locationId];
            }
            else
            {
                buffText.text = NoBuffDescription;
            }
            expText.text = Global.GetExpDisplayString(player.Exp.CurrentExp, Colors.Green);

            NeedUpdate = false;
        }

        protected virtual void Function1ButtonClick()
        {
        }

        protected virtual void Function2ButtonClick()
        {
        }

        /// <summary>
        /// A location gets a tab only if at least one buff item of this feature type maps to it.
        /// </summary>
        protected override void FillContentCore()
        {
            var group = GetChildComponent<ToggleGroup>("TabBarToggleGroupWeiMian");
            var locations = GameData.Instance.Locations.FindAll(FilterVisibleLocation);
            Action <TabToggleButtonUI> action = LocationSelected;
            allLocations = new List<TabToggleButtonUI>();

            var allBuffFeatures = Helper.GetBuffFeatures(FeatureType);
            foreach (var location in locations)
            {
                // Helper.GetLocationId turns an item's RequiredLevel into a location id, so items
                // are grouped by the location their level belongs to.
                var filterFeatures = allBuffFeatures.FindAll(d => Helper.GetLocationId(d.RequiredLevel) == location.Id);
                if (filterFeatures.Count == 0)
                {
                    continue;
                }
                // Each tab shares one toggle group and the LocationSelected callback, and it
                // carries its location id for later lookups.
                CreateChildUIFromPrefab<TabToggleButtonUI>(Content, ui =>
                {
                    ui.Set("group", group);
                    ui.Set("onSelected", action);
                    ui.Set("name", location.Name);
                    ui.Set("locationId", location.Id);
                    allLocations.Add(ui);                        
                });
            }
        }

        /// <summary>
        /// The saved value is "1" for hide. Any other value means show. If no entry exists yet, "0"
        /// is written, so the toggle starts off.
        /// </summary>
        private void ApplyHideSetting()
        {
            var hideSetting = Game.GetPlayerConfigItem(Global.FeatureItemHiddenStatus);
            if (hideSetting != null && hideSetting.ContainsKey(FeatureType.ToString()))
            {
                hideFullToggle.isOn = hideSetting[FeatureType.ToString()] == "1";
            }
            else
            {
                Game.UpdatePlayerConfig(Global.FeatureItemHiddenStatus, FeatureType.ToString(), "0");
            }
        }

        /// <summary>
        /// Saves the new state before reapplying it, so the next ApplyHideSetting reads the same
        /// value.
        /// </summary>
        private void HideStatusChanged(bool isOn)
        {
            Game.UpdatePlayerConfig(Global.FeatureItemHiddenStatus, FeatureType.ToString(), isOn ? "1" : "0");
            ShowHideFullLocations();
        }

        /// <summary>
        /// When on, this hides fully made tabs and reselects. When off, it shows all tabs and
        /// rebuilds the current list.
        /// </summary>
        private void ShowHideFullLocations()
        {
            if (hideFullToggle.isOn)
            {
                var locations = GameData.Instance.Locations.FindAll(l => l.Id <= player.GetLocationId());
                var allBuffFeatures = Helper.GetBuffFeatures(FeatureType);
                TabToggleButtonUI matchLocationUI = null;
                for (int i = 0; i < locations.Count; i++)
                {
                    var locationData = locations[i];
                    var filterFeatures = allBuffFeatures.FindAll(d => Helper.GetLocationId(d.RequiredLevel) == locationData.Id);
                    if (filterFeatures.Count == 0)
                    {
                        continue;
                    }
                    var notFullFeatureData = filterFeatures.Find(d =>
                    {
                        var kv = feature.MadeItems.Get(d.Id);
                        // An item counts as full only when a made record exists and its Value
                        // equals MaxCount. A missing record counts as not full.
                        return !(kv != null && kv.Value == d.MaxCount);
                    });

                    TabToggleButtonUI ui = null;
                    foreach (var tabUI in allLocations)
                    {
                        if (tabUI.Get<int>("locationId") == locationData.Id)
                        {
                            ui = tabUI;
                            break;
                        }
                    }

                    // The last tab is never hidden. Example: with tabs A (full), B (not full) and
                    // C (full), A is hidden, B becomes the match, and C stays visible.
                    if (notFullFeatureData == null && allLocations.IndexOf(ui) != (allLocations.Count - 1))
                    {
                        ui.SetActive(false);
                    }
                    else if (matchLocationUI == null)
                    {
                        matchLocationUI = ui;
                    }
                }
                // If the current tab was just hidden, selection moves to the first remaining tab.
                // Otherwise the current list is rebuilt so that full rows drop out.
                if (selectedLocation != null)
                {
                    if (!selectedLocation.GetActive())
                    {
                        matchLocationUI.SetOn(true);
                        LocationSelected(matchLocationUI);
                    }
                    else
                    {
                        LocationSelected(selectedLocation);
                    }
                }
                else
                {
                    // With no earlier selection, only the match tab's toggle is switched on.
                    if (matchLocationUI != null)
                        matchLocationUI.SetOn(true);
                }
            }
            else
            {
                foreach (var ui in allLocations)
                {
                    ui.SetActive(true);
                }
                // Rebuilding brings back the rows for full items that were skipped while hiding.
                LocationSelected(selectedLocation);
            }
        }

        /// <summary>
        /// Rebuilds the row list for the chosen tab from scratch, scrolls it to the top, and flags
        /// a text refresh.
        /// </summary>
        private void LocationSelected(TabToggleButtonUI tabToggleUI)
        {
            selectedLocation = tabToggleUI;
            locationId = tabToggleUI.Get<int>("locationId");
            var allBuffFeatures = Helper.GetBuffFeatures(FeatureType);
            var buffFeatures = allBuffFeatures.FindAll(d => Helper.GetLocationId(d.RequiredLevel) == locationId);
            var content = scrollView.GetChildComponent<Transform>("Content");
            UIManager.RemoveChildren(content);
            // The first item whose RequiredLevel is above the player's level still gets a row,
            // then the loop stops. Example: with item levels 5, 8 and 12 and player level 7, only
            // the rows for 5 and 8 are made.
            var lockUI = false;
            scrollView.verticalNormalizedPosition = 1;
            foreach (var itemData in buffFeatures)
            {
                if (lockUI) break;
                // A missing made record counts as 0 made. An item is skipped only when its made
                // count equals MaxCount.
                if (hideFullToggle.isOn)
                {
                    var madeItem = feature.MadeItems.Get(itemData.Id);
                    int madeValue = 0;
                    if (madeItem != null)
                    {
                        madeValue = madeItem.Value;
                    }
                    if (madeValue == itemData.MaxCount)
                    {
                        continue;
                    }
                }
                if (itemData.RequiredLevel > player.Level)
                {
                    lockUI = true;
                }
                // Each row receives the feature type, its item id and the current hide flag.
                CreateChildUIFromPrefab<T>(content, ui =>
                {
                    ui.FeatureType = FeatureType;
                    ui.Set("dataId", itemData.Id);
                    ui.Set("hideStatus", hideFullToggle.isOn);
                });
            }
            // Makes UpdateCore show the buff text for the new locationId.
            NeedUpdate = true;
        }

        /// <summary>
        /// TryParse leaves 0 when the input can't be parsed. Zero or negative input only shows a
        /// warning. A positive count is sent as a GanWu request and stored for the next StartCore.
        /// </summary>
        private void GanWuClick()
        {
            int dunWuDian;
            int.TryParse(inputField.text, out dunWuDian);
            if (dunWuDian > 0)
            {
                var model = new Data.CommonRequestModel(RequestType.GanWu);
                model.Count = dunWuDian;
                NetworkManager.Send(model);
                Global.DunWuDianSelected = dunWuDian;
            }
            else
            {
                PopupMessageManager.AddWarning("顿悟点不足，无法感悟");
            }
        }
    }
}
