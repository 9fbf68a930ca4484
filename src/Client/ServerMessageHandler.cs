/*
 * Turns each binary server response into updates of the local game state. InitializeHandlersCore
 * scans a type found by name for non-public instance methods with two parameters, parses each
 * method name as a ResponseType, and stores the method with the type of its second parameter in
 * two parallel dictionaries. HandleMessageCore casts the incoming short to a ResponseType, creates
 * a blank model of the stored type, fills it with FromBytes, calls the matching method with the
 * player, and broadcasts "UINeedUpdated" afterwards. The handlers write to the Player, to
 * Global.Universe and to other Global fields, then report through popups, dialogs and
 * MessageCenter notifications. Handlers run only after InitializeHandlersCore has filled the
 * dictionaries; until then every message is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using XiuZhen.Data;
using XiuZhen.Network;
using System.Text;
using XiuZhen.Client.UI;

namespace XiuZhen.Client
{
    /// <summary>
    /// Handlers are plain methods dispatched by name, so adding a response means adding a
    /// non-public instance method named exactly like the ResponseType member, taking (Player,
    /// model) with the model deriving from DataModel.
    /// </summary>
    internal class ServerMessageHandler : MessageHandler
    {
        /// <summary>
        /// Maps a response type to the handler method found for it; filled once in
        /// InitializeHandlersCore and read on every message.
        /// </summary>
        private Dictionary<ResponseType, MethodInfo> subHandlers;
        /// <summary>
        /// Maps the same keys to the concrete model type that HandleMessageCore instantiates before
        /// decoding; its keys stay identical to subHandlers because both are added in one step.
        /// </summary>
        private Dictionary<ResponseType, Type> modelTypes;

        /// <summary>
        /// Both dictionaries start empty, so a message that arrives before initialization finds no
        /// key and is silently dropped instead of failing.
        /// </summary>
        public ServerMessageHandler()
        {
            subHandlers = new Dictionary<ResponseType, MethodInfo>();
            modelTypes = new Dictionary<ResponseType, Type>();
        }

        /// <summary>
        /// Builds the dispatch tables by reflection; a method becomes a handler only when it has
        /// exactly two parameters and its name parses as a ResponseType member.
        /// </summary>
        protected override void InitializeHandlersCore()
        {
            // Matches on the simple type name only (see IsHandlerType), so the first type in
            // Game.Hotfix.AllTyples named like this class is used, whatever its namespace.
            var handlerType = Game.Hotfix.AllTyples.Find(IsHandlerType);
            // Instance | NonPublic returns protected and private methods, which is why every
            // handler below is protected; a public handler would not be found.
            var methods = handlerType.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var method in methods)
            {
                try
                {
                    // The parameter count filter removes ProcessTask (three parameters) and
                    // one-parameter helpers; two-parameter helpers such as DisplayMessageResult
                    // and AddMessage pass here and are dropped at Enum.Parse only if their names
                    // are not ResponseType members.
                    if (method.GetParameters().Length == 2)
                    {
                        // Enum.Parse is case-sensitive here and throws for names that are not
                        // members; the empty catch below turns that into "not a handler". Example:
                        // method Exp maps to ResponseType.Exp.
                        var responseType = (ResponseType)Enum.Parse(typeof(ResponseType), method.Name);
                        // The second parameter fixes the decode type, e.g. ExpResponseModel for
                        // Exp or CommonResponseModel for most others.
                        var modelType = method.GetParameters()[1].ParameterType;
                        // Adding to subHandlers first means a duplicate name throws before
                        // modelTypes changes, so the two dictionaries never get out of step; the
                        // first method with a given name wins.
                        subHandlers.Add(responseType, method);
                        modelTypes.Add(responseType, modelType);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Dispatches one message: unknown types are ignored, known ones are decoded, handled and
        /// followed by a UI refresh broadcast; every failure is logged rather than propagated.
        /// </summary>
        protected override void HandleMessageCore(short type, byte[] bytes, object obj)
        {
            try
            {
                // The wire value is a plain short; any value without a registered handler simply
                // fails the ContainsKey test below.
                var responseType = (ResponseType)type;
                if (subHandlers.ContainsKey(responseType))
                {
                    // The model type needs a parameterless constructor and must derive from
                    // DataModel, otherwise the cast or Activator throws and the message is only
                    // logged.
                    var dataModel = (DataModel)Activator.CreateInstance(modelTypes[responseType]);
                    dataModel.FromBytes(bytes);
                    // obj is cast to Player, so a null obj reaches the handler as a null player;
                    // only Exp checks for that. Exceptions raised inside a handler arrive wrapped
                    // in TargetInvocationException.
                    subHandlers[responseType].Invoke(this, new object[] { (Player)obj, dataModel });
                    // Sent only after the handler returns normally, so a failing handler leaves
                    // the UI without this refresh signal.
                    MessageCenter.SendMessage("UINeedUpdated");
                }
            }
            catch (Exception ex)
            {
                // Logs the exception's message and stack trace prefixed by the full type name; the
                // message itself is not retried.
                LogManager.Log(GetType().FullName + ".handle() " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Predicate for Find: compares only the Name property, not namespace or assembly.
        /// </summary>
        private bool IsHandlerType(Type t)
        {
            return t.Name == GetType().Name;
        }

        /// <summary>
        /// Shows the server's notice text in green behind a fixed prefix; no state changes.
        /// </summary>
        protected void ServerNotice(Player player, CommonResponseModel model)
        {
            PopupMessageManager.AddMessage("【位面公告】" + model.Message, Colors.Green);
        }

        /// <summary>
        /// A non-empty Name means the player is now inside a universe whose data arrives encrypted
        /// in Message; an empty Name means the player has left it.
        /// </summary>
        protected void UniverseInfo(Player player, CommonResponseModel model)
        {
            if (!string.IsNullOrEmpty(model.Name))
            {
                player.UniverseName = model.Name;
                // The Message is decrypted, then parsed as JSON into a new Universe that replaces
                // any previous one before Restore rebuilds its derived values.
                Global.Universe = LitJson.JsonMapper.ToObject<Universe>(Helper.DecryptString(model.Message));
                Global.Universe.Restore();
            }
            else
            {
                // The popup is built before the next line clears UniverseName, so it can still
                // show the name of the universe being left.
                PopupMessageManager.AddMessage("已脱离内世界【" + player.UniverseName + "】，进入大世界", "#66FF66");
                player.UniverseName = string.Empty;
                Global.Universe = null;
            }
        }

        /// <summary>
        /// model.Id is a status code: -1 blocked account, 0 bad credentials, 1 normal login with
        /// version check, 2 restore without check; a null or any other value falls through to the
        /// generic failure warning.
        /// </summary>
        protected void PlayerInfo(Player player, CommonResponseModel model)
        {
            try
            {
                // Comparing the nullable Id with a constant is false when Id is null, so a null
                // status skips every branch down to the final warning.
                if (model.Id == -1)
                {
                    UIManager.ShowNormalDialog("道友已经被天道压制，无法再进行修炼，请联系掌控者，传送门：123456789", DialogButtons.OK, null);
                    return;
                }
                if (model.Id == 0)
                {
                    PopupMessageManager.AddWarning("账号或密码错误");
                    return;
                }
                if (model.Id == 1)
                {
                    var toUpdateVersion = model.Name;
                    // The version gate applies only when Game.UpdateVersion is set; on mismatch
                    // the player data is not restored and the dialog's OK button quits the game.
                    if (Game.UpdateVersion && toUpdateVersion != Game.Version)
                    {
                        UIManager.ShowNormalDialog(string.Format("发现新版本{0},请重启游戏更新", Helper.GetColoredText(toUpdateVersion, Colors.Green)), DialogButtons.OK, () => { Game.Quit(); });
                    }
                    else
                    {
                        // A successful login records an analytics event and starts the relogin
                        // timer before the player is rebuilt; RestorePlayerInfo reports its own
                        // failures.
                        AnalysisAdaptor.AddEvent(AnalysisType.Login);
                        NetworkManager.StartReloginTimer();
                        RestorePlayerInfo(Helper.DecryptString(model.Message));
                    }
                    return;
                }
                if (model.Id == 2)
                {
                    // Status 2 rebuilds the player without the version check, the analytics event
                    // or starting the timer.
                    RestorePlayerInfo(Helper.DecryptString(model.Message));
                    return;
                }
                PopupMessageManager.AddWarning("登录失败，请重新登录，如仍未解决请联系掌控者，传送门：123456789");
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, without the stack trace.
                LogManager.Log(ex.Message);
            }
            finally
            {
                // Runs on every exit, including the early returns above, so the loading screen is
                // hidden once the login response is handled.
                UIManager.HideLoadingUI();
            }
        }

        /// <summary>
        /// Replaces the current experience with the server's value and reports the change; the only
        /// handler that tolerates a null player.
        /// </summary>
        protected void Exp(Player player, ExpResponseModel model)
        {
            if (player == null)
                return;
            // Age is derived on the client as the current timestamp minus the creation timestamp,
            // e.g. 5000 - 1200 = 3800, in whatever unit Helper.GetTimestamp uses.
            player.Age = Helper.GetTimestamp() - player.CreatedTimestamp;
            player.Exp.CurrentExp = model.Current;
            player.Exp.Restore();
            MessageCenter.SendMessage("ExpChanged");
            // ExpTicked fires only when Reason matches the fixed marker string exactly; ExpChanged
            // above fires for every update.
            if (!string.IsNullOrEmpty(model.Reason) && model.Reason.Equals("自动"))
                MessageCenter.SendMessage("ExpTicked");
            // A zero delta shows a warning popup instead of a reward line; a non-zero delta goes
            // to AddMessage, which shows a reward when positive and a cost when negative.
            if (model.Delta.Equal(Number.Zero))
                PopupMessageManager.AddWarning("正在秘境中，不能获得任何修为！");
            else
                AddMessage(Constant.GetResourceName(ResourceType.Exp), model.Delta);
        }

        /// <summary>
        /// Converts Id into a RegisterResult and shows the matching warning; success only records
        /// an analytics event, and results not listed show nothing.
        /// </summary>
        protected void Register(Player player, CommonResponseModel model)
        {
            var result = (RegisterResult)model.Id.Value;
            if (result == RegisterResult.Succeeded)
                AnalysisAdaptor.AddEvent(AnalysisType.Register);
            else if (result == RegisterResult.UserExists)
                PopupMessageManager.AddWarning("账号已存在");
            else if (result == RegisterResult.PlayerNameExists)
                PopupMessageManager.AddWarning("道号已存在");
            else if (result == RegisterResult.SensitiveName)
                PopupMessageManager.AddWarning("道号包含敏感字符");
            // Reached for every result, so a registration response always leaves Game.Login false
            // and hides the loading screen.
            Game.Login = false;
            UIManager.HideLoadingUI();
        }

        protected void ServerMessage(Player player, CommonResponseModel model)
        {
            // Shows the server-provided text as a warning popup without touching state.
            PopupMessageManager.AddWarning(model.Message);
        }

        protected void LogEvents(Player player, LogEventsResponseModel model)
        {
            // Replaces the player's event log; each event is flattened into a two-element array
            // [Age, Level].
            player.LogEvents = model.LogEvents.Select(e => new[] { e.Age, e.Level }).ToList();
        }

        protected void Ranking(Player player, RankingResponseModel model)
        {
            // Forwards the whole decoded model to listeners of "Ranking"; this handler keeps no
            // state.
            MessageCenter.SendMessage("Ranking", model);
        }

        protected void UniverseRanking(Player player, UniverseRankingResponseModel model)
        {
            MessageCenter.SendMessage("UniverseRanking", model);
        }

        /// <summary>
        /// Builds the offline summary only from positive Exp and LingShi records; other resource
        /// types are ignored here.
        /// </summary>
        protected void OfflineReward(Player player, OfflineRewardResponseModel model)
        {
            var records = new List<string>();
            foreach (var record in model.Records)
            {
                // The negated greater-than skips both zero and negative amounts.
                if (!(record.Number.Number > Number.Zero))
                    continue;
                if (record.ResourceType == ResourceType.Exp)
                {
                    // Exp amounts use the shared experience formatter; LingShi below uses
                    // ToUnitString, each coloured green.
                    records.Add(Constant.GetResourceName(record.ResourceType) + " " + Global.GetExpDisplayString(record.Number.Number, Colors.Green));
                }
                else if (record.ResourceType == ResourceType.LingShi)
                {
                    records.Add(Constant.GetResourceName(record.ResourceType) + " " + record.Number.Number.ToUnitString(Colors.Green, "", 2));
                }
            }
            // With no qualifying records Global.OfflineMessage is left as it was, not cleared.
            if (records.Count > 0)
            {
                // {0} (the colour) is reused for both highlighted parts; records are joined with
                // Helper.NewLine into one multi-line string.
                Global.OfflineMessage = string.Format("离线了<color={0}>{1}</color>，获得了<color={0}>{2}</color>",
                    Colors.Green, Helper.GetTotalTimespan(model.Time), string.Join(Helper.NewLine, records));
            }
        }

        protected void DaoZhong(Player player, CommonResponseModel model)
        {
            // Stores the server-wide value from ValueInt32 on Global rather than on the player.
            Global.ServerDaoZhong = model.ValueInt32.Value;
        }

        /// <summary>
        /// Grants a title when Id is positive. Ids above five are tracked as [count, id] pairs; ids
        /// up to five are tied to a location given in ValueInt32 and stored as [location, id].
        /// </summary>
        protected void ChengHao(Player player, CommonResponseModel model)
        {
            var chengHaoId = model.Id.Value;
            if (chengHaoId > 0)
            {
                var chengHao = GameData.Instance.ChengHaos.Find(c => c.Id == chengHaoId);
                var chengHaoName = Helper.GetColoredText(chengHao.Name, chengHao.ColorId);
                // For these titles element 0 starts at 0 and grows on each repeat grant only when
                // the title's ColorId exceeds ChengHao.UpgradeIndex; e.g. granting title 8 twice
                // gives [0, 8] then [1, 8].
                if (chengHaoId > 5)
                {
                    var chengHaoLocation = player.ChengHao.GetChengHaoById(chengHaoId);
                    if (chengHaoLocation == null)
                    {
                        player.ChengHao.ChengHaos.Add(new[] { 0, chengHaoId });
                    }
                    else if (chengHao.ColorId > XiuZhen.Data.ChengHao.UpgradeIndex)
                    {
                        chengHaoLocation[0] += 1;
                        // If the upgraded title is the active one, the active location is kept
                        // equal to the new element 0.
                        if (player.ChengHao.ActiveId == chengHaoId)
                        {
                            player.ChengHao.ActiveLocation = chengHaoLocation[0];
                        }
                    }
                }
                else
                {
                    // Location-bound titles are looked up by both id and the location from
                    // ValueInt32, so the same title can be held once per location.
                    var chengHaoLocation = player.ChengHao.GetChengHaoById(chengHaoId, model.ValueInt32.Value);
                    if (chengHaoLocation == null)
                    {
                        player.ChengHao.ChengHaos.Add(new[] { model.ValueInt32.Value, chengHaoId });
                    }
                    // ValueInt32 is 1-based here: location 3 reads Locations[2].
                    var location = GameData.Instance.Locations[model.ValueInt32.Value - 1];
                    // The coloured title name acts as a format string whose {0} receives the
                    // location name.
                    chengHaoName = string.Format(chengHaoName, location.Name);
                }
                // Experience is recalculated after every grant because titles affect it.
                player.RestoreExp();
                PopupMessageManager.AddMessage(string.Format("恭喜道友获得{0}称号", chengHaoName), Colors.Green);
            }
        }

        protected void SetPassword2(Player player, CommonResponseModel model)
        {
            // A result of 1 marks the second password as set; the raw result is broadcast either
            // way for the UI to interpret.
            if (model.Id.Value == 1)
            {
                player.SetPassword2Count = 1;
            }
            MessageCenter.SendMessage("SetPassword2", model.Id.Value);
        }

        /// <summary>
        /// Maps Id to a ResetPasswordResult: success is broadcast, failures open a dialog, unknown
        /// results show nothing; the loading screen is hidden in all cases.
        /// </summary>
        protected void ResetPasswordByPwd2(Player player, CommonResponseModel model)
        {
            var result = (ResetPasswordResult)model.Id.Value;
            if (result == ResetPasswordResult.Succeeded)
                MessageCenter.SendMessage("ResetPasswordByPwd2");
            else if (result == ResetPasswordResult.Failed)
                UIManager.ShowNormalDialog("重置失败，请联系管理员");
            else if (result == ResetPasswordResult.Password2Incorrect)
                UIManager.ShowNormalDialog("重置失败，请联系管理员");
            else if (result == ResetPasswordResult.UserNoExists)
                UIManager.ShowNormalDialog("用户名不存在");
            UIManager.HideLoadingUI();
        }

        protected void PrepareAd(Player player, CommonResponseModel model)
        {
            MessageCenter.SendMessage("AdPrepared");
        }

        /// <summary>
        /// A delete-account response just quits the game; no local data is changed here.
        /// </summary>
        protected void DeleteAccount(Player player, CommonResponseModel model)
        {
            Game.Quit();
        }

        /// <summary>
        /// The buff value is taken directly from Id and experience recalculated so the multiplier
        /// takes effect.
        /// </summary>
        protected void MultiplyExp(Player player, CommonResponseModel model)
        {
            player.ExpBuff = model.Id.Value;
            player.RestoreExp();
        }

        /// <summary>
        /// 悟道事件变更后
        /// </summary>
        protected void WuDaoUpdate(Player player, CommonResponseModel model)
        {
            // Finds the DaoXin item by Id or creates and appends an empty one, so a first update
            // for an id still records its made-item count.
            var wuDaoItem = player.DaoXin.DaoXinItems.Find(d => d.Id == model.Id.Value);
            if (wuDaoItem == null)
            {
                wuDaoItem = new DaoXinItem();
                wuDaoItem.Id = model.Id.Value;
                player.DaoXin.DaoXinItems.Add(wuDaoItem);
            }
            wuDaoItem.MadeItems = model.ValueInt32.Value;
            // The whole DaoXin block is restored, not just the item, before the "DaoXin"
            // broadcast.
            player.DaoXin.Restore();
            MessageCenter.SendMessage("DaoXin");
        }

        /// <summary>
        /// Expects the DaoXin item with this Id to already exist locally; sets the fusion count and
        /// restores only that item.
        /// </summary>
        protected void RongHeTianDaoUpdate(Player player, CommonResponseModel model)
        {
            var daoXinItem = player.DaoXin.DaoXinItems.Find(d => d.Id == model.Id.Value);
            daoXinItem.RongHeTimes = model.ValueInt32.Value;
            daoXinItem.Restore();
            MessageCenter.SendMessage("RONGHETIANDAO");
        }

        /// <summary>
        /// The server sends an increment in ValueInt32 that is added to the local sweep count; the
        /// notification carries the id even when no local item matched.
        /// </summary>
        protected void SweepFudi(Player player, CommonResponseModel model)
        {
            var xianYuanItem = player.XianYuan.Items.Find(d => d.Id == model.Id.Value);
            if (xianYuanItem != null)
            {
                xianYuanItem.SweepedTimes += model.ValueInt32.Value;
            }
            MessageCenter.SendMessage("SWEEPFUDI", model.Id.Value);
        }

        /// <summary>
        /// Replaces the gift list with a new list holding only the gifts in this response.
        /// </summary>
        protected void RetreiveGifts(Player player, MessageGiftsResponseModel model)
        {
            player.MessageGifts = new List<MessageGift>();
            foreach (var messageGiftRecord in model.MessageGiftRecords)
            {
                player.MessageGifts.Add(messageGiftRecord.MessageGift);
            }
        }

        /// <summary>
        /// Matches the gift by its Ident against model.Name, removes it from the pending list and
        /// records the Ident as rewarded; a matching gift is expected to exist.
        /// </summary>
        protected void ConsumMessageGift(Player player, CommonResponseModel model)
        {
            var gift = player.MessageGifts.Find(f => f.Ident.Equals(model.Name));
            player.MessageGifts.Remove(gift);
            player.RewardedGiftIds.Add(gift.Ident);
        }

        protected void PoJie(Player player, CommonResponseModel model)
        {
            player.PoJie = model.ValueInt32.Value;
            MessageCenter.SendMessage("POJIESTATUS");
        }

        /// <summary>
        /// The count comes from the server, but the id is taken from the player's current location,
        /// not from the message.
        /// </summary>
        protected void GetDaoZhong(Player player, CommonResponseModel model)
        {
            player.DaoZhong.Count = model.ValueInt32.Value;
            player.DaoZhong.Id = player.Location.Id;
            player.RestoreExp();
        }

        /// <summary>
        /// Id is the active title and ValueInt32 its location slot; experience is recalculated
        /// afterwards.
        /// </summary>
        protected void ChengHaoChanged(Player player, CommonResponseModel model)
        {
            player.ChengHao.ActiveId = model.Id.Value;
            player.ChengHao.ActiveLocation = model.ValueInt32.Value;
            player.RestoreExp();
        }

        protected void LocationPopulations(Player player, LocationPopulationResponseModel model)
        {
            // Replaces the global population table wholesale and notifies listeners.
            Global.Populations = model.Populations;
            MessageCenter.SendMessage("LOCATIONPOPULATIONS");
        }

        protected void DaoHangItemStatus(Player player, CommonResponseModel model)
        {
            // Updates an existing DaoXin item only; ValueInt64 is narrowed to int for the turn
            // count, and nothing is broadcast if the item is missing.
            var daoHangItem = player.DaoXin.DaoXinItems.Find(d => d.Id == model.Id.Value);
            if (daoHangItem != null)
            {
                daoHangItem.DaoHangCount = model.ValueInt32.Value;
                daoHangItem.DaoHangTurns = (int)model.ValueInt64.Value;
                MessageCenter.SendMessage("DAOHANGCHANGED", daoHangItem.Id);
            }
        }

        /// <summary>
        /// Success also records an analytics event; every result, including failures, is broadcast
        /// as a ResetPasswordResult.
        /// </summary>
        protected void ResetPassword(Player player, CommonResponseModel model)
        {
            if ((ResetPasswordResult)model.Id.Value == ResetPasswordResult.Succeeded)
                AnalysisAdaptor.AddEvent(AnalysisType.ResetPassword);
            MessageCenter.SendMessage("ResetPassword", (ResetPasswordResult)model.Id.Value);
        }

        /// <summary>
        /// Same pattern as ResetPassword: analytics on success, the typed result broadcast for
        /// every outcome.
        /// </summary>
        protected void ChangeDaoHao(Player player, CommonResponseModel model)
        {
            if ((ChangeDaoHaoResult)model.Id.Value == ChangeDaoHaoResult.Successded)
            {
                AnalysisAdaptor.AddEvent(AnalysisType.ChangeDaoHao);
            }
            MessageCenter.SendMessage("ChangeUsername", (ChangeDaoHaoResult)model.Id.Value);
        }

        protected void LunHuiStatus(Player player, CommonResponseModel model)
        {
            MessageCenter.SendMessage("LunHui");
        }

        /// <summary>
        /// Adjusts win and defeat counters by battle type; XinMo counters live on WorldBoss,
        /// AttackPoJieZhe counts every attack regardless of outcome, and other types only
        /// broadcast.
        /// </summary>
        protected void BattleResponse(Player player, BattleResponseModel model)
        {
            if (model.BattleType == BattleResultType.BiShi)
            {
                if (model.IsScuessful)
                    player.ShiDao.TotalShiDaoWinCount++;
                else
                    player.ShiDao.TotalShiDaoDefeatCount++;
            }
            else if (model.BattleType == BattleResultType.WorldBoss)
            {
                if (model.IsScuessful)
                    player.WorldBoss.TotalWinCount++;
                else
                    player.WorldBoss.TotalDefeatCount++;
            }
            else if (model.BattleType == BattleResultType.TiaoZhanXinMo)
            {
                if (model.IsScuessful)
                    player.WorldBoss.TotalXinMoWinCount++;
                else
                    player.WorldBoss.TotalXinMoDefeatCount++;
            }
            else if (model.BattleType == BattleResultType.AttackPoJieZhe)
            {
                player.ChengHao.AttackPoJieZhe++;
            }
            // The full battle model is broadcast for every battle type, including ones that
            // changed no counter.
            MessageCenter.SendMessage("BATTLE", model);
        }

        protected void LocationZhongZuStatus(Player player, LocationZhongZuResponseModel model)
        {
            MessageCenter.SendMessage("LocationZhongZuStatus", model);
        }

        /// <summary>
        /// Applies a race change. The first-time flag is read before Id is overwritten, so a player
        /// with race 0 gets the joining dialog and others get the rebirth dialog.
        /// </summary>
        protected void ChangeZhongZu(Player player, CommonResponseModel model)
        {
            var isFirstTime = player.ZhongZu.Id == 0;
            // Equals compares the boxed nullable Id with the current race, so an unchanged race
            // skips the rebuild and shows a warning instead.
            if (!player.ZhongZu.Id.Equals(model.Id))
            {
                player.ZhongZu.Id = model.Id.Value;
                player.ZhongZu.ChangedCount = model.ValueInt32.Value;
                // The new race is restored first because ShengWang and TianFu are then rebuilt for
                // player.ZhongZu.Id; talents are cleared before their restore so none carry over.
                player.ZhongZu.Restore();
                player.ShengWang.Restore(player.ZhongZu.Id);
                player.TianFu.Items.Clear();
                player.TianFu.Restore(player.ZhongZu.Id);
                // Shop items are refreshed after the race change.
                player.RestoreShopItems();
                var zhongZu = GameData.Instance.ZhongZus.Find(z => z.Id == player.ZhongZu.Id);
                if (isFirstTime)
                    UIManager.ShowNormalDialog("恭喜道友选择成为" + Helper.GetColoredText(zhongZu.Name, 2) + "的一员");
                else
                    UIManager.ShowNormalDialog("恭喜道友顺利转生成为" + Helper.GetColoredText(zhongZu.Name, 2));
            }
            else
                PopupMessageManager.AddWarning("切换种族失败，目标种族相同");
        }

        /// <summary>
        /// AttackCount replaces the local value, while JieYuan and ChuDao are added, so the server
        /// sends those two as increments.
        /// </summary>
        protected void WorldBossStatus(Player player, WorldBossStatusResponseModel model)
        {
            player.WorldBoss.AttackCount = model.AttackCount;
            player.WorldBoss.JieYuan += model.JieYuan;
            player.WorldBoss.ChuDao += model.ChuDao;
            // Each JiYuan reward is merged through AddJiYuan by location, level and count.
            foreach(var item in model.JiYuanItems)
            {
                player.WorldBoss.AddJiYuan(item.LocationId, item.Level, item.Count);
            }
            MessageCenter.SendMessage("WorldBossRewards", model);
        }

        /// <summary>
        /// 试道状态变更后
        /// </summary>
        protected void ShiDaoStatus(Player player, ShiDaoStatusResponseModel model)
        {
            // Counts are replaced, rewards applied, and the battle log fully replaced by parsing
            // each log entry as JSON.
            player.ShiDao.ShiDaoCount = model.ShiDaoCount;
            player.ShiDao.TiaoZhanCount = model.TiaoZhanCount;
            player.ApplyRewards(model.Rewards);
            var logs = new List<ShiDaoLog>();
            foreach (var log in model.Logs)
            {
                logs.Add(LitJson.JsonMapper.ToObject<ShiDaoLog>(log));
            }
            player.ShiDao.BattleLog = logs;
            MessageCenter.SendMessage("JiFenChanged");
        }

        /// <summary>
        /// Shows the result of a DaoGuo fusion: new DaoGuo items arrive as JSON and DaoNian stacks
        /// as "location:quality:count" strings; all are added, one summary dialog is shown, and
        /// listeners are notified.
        /// </summary>
        protected void RongHeDaoGuo(Player player, DaoGuoResponseModel model)
        {
            var builder = new StringBuilder();
            foreach (var daoGuoStr in model.DaoGuos)
            {
                var newDaoGuo = LitJson.JsonMapper.ToObject<DaoGuoItem>(daoGuoStr);
                newDaoGuo.Restore();
                // New items are inserted at the front, so the newest DaoGuo appears first in the
                // list.
                player.DaoGuo.Items.Insert(0, newDaoGuo);
                var location = GameData.Instance.Locations.Find(d => d.Id == newDaoGuo.LocationId);
                var locationName = Helper.GetColoredText(location.Name, location.ColorId);
                builder.Append(locationName + "·" + newDaoGuo.FullName);
                builder.AppendLine();
            }
            foreach (var daoNianStr in model.DaoNians)
            {
                // e.g. "3:5:2" means location 3, quality 5, count 2; AddDaoNian receives those
                // three values in that order.
                var pair = daoNianStr.Split(':');
                var locationId = int.Parse(pair[0]);
                var quality = int.Parse(pair[1]);
                player.DaoGuo.AddDaoNian(int.Parse(pair[0]), int.Parse(pair[1]), int.Parse(pair[2]));
                var location = GameData.Instance.Locations.Find(d => d.Id == locationId);
                var locationName = Helper.GetColoredText(location.Name, location.ColorId);
                // The DaoXin entry is looked up by the location id, so each location's DaoNian
                // line shows that location's DaoXin name.
                var daoXin = GameData.Instance.DaoXins.Find(d => d.Id == locationId);
                var daoXinName = Helper.GetColoredText(daoXin.Name, daoXin.ColorId);
                var level = "【" + Helper.GetLevelNumber(quality) + "阶道念】";
                // The quality value doubles as a DaoGuos id to pick the label colour.
                var colorId = GameData.Instance.DaoGuos.Find(d => d.Id == quality).ColorId;
                level = Helper.GetColoredText(level, colorId);
                builder.Append(locationName + "·" + daoXinName + "·" + level + "·" + pair[2]);
                builder.AppendLine();
            }
            // Restore runs once after all items are added rather than per item.
            player.DaoGuo.Restore();
            DisplayMessageResult("获得奖励", builder.ToString());
            MessageCenter.SendMessage("DaoGuoChanged");
        }

        protected void JiHuoDaoGuoStatus(Player player, CommonResponseModel model)
        {
            // The DaoGuo with this Id must exist; it becomes active only when ValueInt32 is
            // exactly 1.
            player.DaoGuo.Items.Find(d => d.Id == model.Id).IsActive = model.ValueInt32.Value == 1;
            player.DaoGuo.Restore();
        }

        protected void TunShiDaoGuo(Player player, CommonResponseModel model)
        {
            // Here the DaoGuo id is carried in ValueInt32, not in Id; a missing item leaves the
            // list untouched but listeners are still notified.
            var daoGuo = player.DaoGuo.Items.Find(d => d.Id == (int)model.ValueInt32);
            if (daoGuo != null)
            {
                player.DaoGuo.Items.Remove(daoGuo);
                player.DaoGuo.Restore();
            }
            MessageCenter.SendMessage("DaoGuoChanged");
        }

        /// <summary>
        /// Id names the race whose reputation changed; the guard count is always updated, but
        /// reputation only when ValueInt64 is present.
        /// </summary>
        protected void ShengWang(Player player, CommonResponseModel model)
        {
            var zhongZuId = model.Id.Value;
            player.JinDi.ShouHuTimes = model.ValueInt32.Value;
            if (model.ValueInt64.HasValue)
            {
                var shengWang = model.ValueInt64.Value;
                var shengWangItem = player.ShengWang.Items.Find(s => s.ZhongZu == zhongZuId);
                // The delta is computed before overwriting, e.g. 120 stored and 150 received gives
                // +30; only a positive delta triggers the restore and the popup.
                var deltaShengWang = shengWang - shengWangItem.ShengWang;
                // The new value is narrowed to int when stored.
                shengWangItem.ShengWang = (int)shengWang;
                if (deltaShengWang > 0)
                {
                    player.ShengWang.Restore(player.ZhongZu.Id);
                    player.JinDi.Restore(player.ZhongZu.Id, player.ShengWang);
                    var zhongZuName = GameData.Instance.ZhongZus.Find(z => z.Id == zhongZuId).Name;
                    PopupMessageManager.AddMessage(
                        string.Format("获得{0}{1}声望", zhongZuName, deltaShengWang), Colors.Green);
                }
                MessageCenter.SendMessage("ShengWangChanged", zhongZuId);
            }
        }

        protected void TiaoZhanJinDi(Player player, CommonResponseModel model)
        {
            // Finds the forbidden-area entry or creates one whose race comes from static JinDi
            // data, then sets the level and rebuilds JinDi with the player's race and reputation.
            var jinDiItem = player.JinDi.Items.Find(i => i.Id == model.Id.Value);
            if(jinDiItem == null)
            {
                jinDiItem = new JinDiItem();
                jinDiItem.Id = model.Id.Value;
                jinDiItem.ZhongZuId = GameData.Instance.JinDis.Find(j => j.Id == jinDiItem.Id).ZhongZu;
                player.JinDi.Items.Add(jinDiItem);
            }
            jinDiItem.TiaoZhanLevel = model.ValueInt32.Value;
            player.JinDi.Restore(player.ZhongZu.Id, player.ShengWang);
            MessageCenter.SendMessage("TiaoZhanJinDi");
        }

        protected void TiaoZhanQiLing(Player player, CommonResponseModel model)
        {
            var id = model.Id.Value;
            // A missing entry is created with a placeholder value that the next line immediately
            // replaces with ValueInt32.
            if (!player.Equipment.QiDaoItems.ContainsKey(id))
            {
                player.Equipment.QiDaoItems.Add(new KVIntInt(id, 1));
            }
            player.Equipment.QiDaoItems.Get(id).Value = model.ValueInt32.Value;
            // Every challenge response counts as one more attempt.
            player.Equipment.TiaoZhanCount++;
            player.Equipment.Restore();
        }

        protected void TiaoZhanXinMo(Player player, CommonResponseModel model)
        {
            // Copies level, attack count and request timestamp from ValueInt32, Count and
            // ValueInt64 respectively.
            player.WorldBoss.XinMoLevel = model.ValueInt32.Value;
            player.WorldBoss.XinMoAttackCount = model.Count.Value;
            player.WorldBoss.XinMoRequestTimestamp = model.ValueInt64.Value;
        }

        /// <summary>
        /// Id greater than zero starts a sweep of that id; zero ends the current sweep. The name
        /// shown is taken before SaoDangId is overwritten.
        /// </summary>
        protected void SaoDangQiLing(Player player, CommonResponseModel model)
        {
            // When ending, the previous id is kept for the message: sweeping 4 and receiving 0
            // leaves currentQiDaoId at 4, sets SaoDangId to 0 and announces the end for location
            // 4.
            var currentQiDaoId = player.Equipment.SaoDangId;
            if (model.Id.Value > 0)
                currentQiDaoId = model.Id.Value;
            player.Equipment.SaoDangId = model.Id.Value;
            player.Equipment.SaoDangTimestamp = model.ValueInt64.Value;
            player.Equipment.Restore();
            var location = GameData.Instance.Locations.Find(d => d.Id == currentQiDaoId);
            var locationName = Helper.GetColoredText(location.Name, location.ColorId);
            if (player.Equipment.SaoDangId > 0)
                PopupMessageManager.AddMessage("开启扫荡" + locationName + "器灵", Colors.Green);
            else
                PopupMessageManager.AddMessage("结束扫荡" + locationName + "器灵", Colors.Green);
        }

        /// <summary>
        /// Id is the new total and ValueInt32 the new current amount; both differences use the old
        /// values, so they are computed before assignment.
        /// </summary>
        protected void YuanLiChanged(Player player, CommonResponseModel model)
        {
            // e.g. total 100 to 110 and current 50 to 40 gives added 10 and consumed 10, and both
            // popups are shown.
            var added = model.Id.Value - player.YuanLi.Total;
            var consumed = player.YuanLi.Current - model.ValueInt32.Value;
            player.YuanLi.Total = model.Id.Value;
            player.YuanLi.Current = model.ValueInt32.Value;
            player.YuanLi.Restore();
            player.RestoreExp();
            if (added > 0)
            {
                PopupMessageManager.AddMessage(string.Format("恭喜道友获得{0}点愿力", added), Colors.Green);
            }
            if (consumed > 0)
            {
                PopupMessageManager.AddWarning(string.Format("消耗{0}点愿力", consumed));
            }
        }

        /// <summary>
        /// Stores the custom title text and use count from Message and Id, then recalculates
        /// experience before showing the title as the player now sees it.
        /// </summary>
        protected void DingZhiChengHaoChanged(Player player, CommonResponseModel model)
        {
            player.DingZhiChengHao.ChengHao = model.Message;
            player.DingZhiChengHao.UsedCount = model.Id.Value;
            player.RestoreExp();
            var chengHao = player.GetDingZhiChengHao(true);
            PopupMessageManager.AddMessage("恭喜道友获得【" + chengHao + "】定制称号", Colors.Green);
            MessageCenter.SendMessage("DingZhiChengHaoChanged");
        }

        protected void DingZhiChengHaoStatusChanged(Player player, CommonResponseModel model)
        {
            // Any non-zero Id activates the custom title; zero deactivates it.
            player.DingZhiChengHao.IsActived = model.Id.Value == 0 ? false : true;
            MessageCenter.SendMessage("DingZhiChengHaoStatusChanged");
        }

        protected void ActiveTianFu(Player player, CommonResponseModel model)
        {
            // The active talent is set, talents are rebuilt for the current race, and the talent's
            // static name is shown.
            player.TianFu.ActiveId = model.Id.Value;
            player.TianFu.Restore(player.ZhongZu.Id);
            var tianFu = GameData.Instance.TianFus.Find(t => t.Id == player.TianFu.ActiveId);
            PopupMessageManager.AddMessage("恭喜道友成功激活【" + tianFu.Name + "】天赋", Colors.Green);
        }

        /// <summary>
        /// Clears all talent state, then shows the returned talent points (ValueInt32) and DaoXin
        /// (ValueInt64) and adds the returned DaoXin to the request total.
        /// </summary>
        protected void ResetTianFu(Player player, CommonResponseModel model)
        {
            player.TianFu.CanReset = false;
            player.TianFu.ActiveId = 0;
            player.TianFu.UsedTianFuDian = 0;
            player.TianFu.Items.Clear();
            player.TianFu.Restore(player.ZhongZu.Id);
            // Nullable values format as empty text when absent, so a missing ValueInt64 would
            // leave its line blank here.
            var message = Helper.GetColoredText(string.Format("洗髓返回\r\n天赋点{0}\r\n道心{1}",
                model.ValueInt32, model.ValueInt64), Colors.Green);
            DisplayMessageResult("洗髓成功", message);
            // The returned DaoXin amount is narrowed to int and added, not assigned.
            player.DaoXin.TotalRequestedCount += (int)model.ValueInt64.Value;
            player.DaoXin.Restore();
        }

        protected void ResetXiangXing(Player player, CommonResponseModel model)
        {
            // Mirrors ResetTianFu for XiangXing: clears usage and items, then adds the returned
            // XianYuan (ValueInt64) before showing the summary.
            player.XiangXing.CanReset = false;
            player.XiangXing.UsedXiangXingDian = 0;
            player.XiangXing.Items.Clear();
            player.XiangXing.Restore();
            player.XianYuan.TotalCount += (int)model.ValueInt64.Value;
            player.XianYuan.Restore();
            var message = Helper.GetColoredText(string.Format("重塑肉体返回\r\n相性点{0}\r\n仙缘{1}", 
                model.ValueInt32, model.ValueInt64), Colors.Green);
            DisplayMessageResult("重塑成功", message);
        }

        protected void AutoPractice(Player player, CommonResponseModel model)
        {
            // Stores the start timestamp of automatic practice from ValueInt64 and notifies
            // listeners.
            player.AutoUpgradeTimestamp = model.ValueInt64.Value;
            PopupMessageManager.AddMessage("成功开启秘修，正在秘修状态中", Colors.Green);
            MessageCenter.SendMessage("AutoPractice");
        }

        /// <summary>
        /// Converts one DaoGuo (by Id) into a single DaoNian at location ValueInt32 and quality
        /// ValueInt64, then announces it.
        /// </summary>
        protected void HuaDao(Player player, CommonResponseModel model)
        {
            var quality = (int)model.ValueInt64.Value;
            var locationId = model.ValueInt32.Value;
            var daoGuo = player.DaoGuo.Items.Find(d => d.Id == model.Id);
            player.DaoGuo.Items.Remove(daoGuo); 
            player.DaoGuo.AddDaoNian(locationId, quality, 1);
            player.DaoGuo.Restore();
            var daoXin = GameData.Instance.DaoXins.Find(d => d.Id == locationId);
            var daoXinName = Helper.GetColoredText(daoXin.Name, daoXin.ColorId);
            var level = "【" + Helper.GetLevelNumber(quality) + "阶道念】";
            var colorId = GameData.Instance.DaoGuos.Find(d => d.Id == quality).ColorId;
            level = Helper.GetColoredText(level, colorId);
            PopupMessageManager.AddMessage(
                Helper.GetColoredText("恭喜获得", Colors.Green) + daoXinName + level,
                "#66FF66");
            MessageCenter.SendMessage("DaoGuoChanged");
        }

        /// <summary>
        /// Id is the location, Count the amount spent and ValueInt32 the quality. A positive amount
        /// is removed from the matching DaoNian stack, and the stack is dropped at zero or below.
        /// </summary>
        protected void DaoLing(Player player, CommonResponseModel model)
        {
            var locationId = model.Id.Value;
            var value = model.Count.Value;
            var quality = model.ValueInt32.Value;
            if (value > 0)
            {
                var daoNian = player.DaoGuo.DaoNianItems.Find(d => d.LocationId == locationId && d.Quality == quality);
                daoNian.Count -= value;
                if (daoNian.Count <= 0)
                {
                    player.DaoGuo.DaoNianItems.Remove(daoNian);
                }
            }
            var colorId = GameData.Instance.DaoGuos.Find(d => d.Id == quality).ColorId;
            // Only qualities at or above DaoGuo.HuaLingLevel produce DaoLing; lower ones show a
            // message that nothing was gained.
            if (quality >= DaoGuo.HuaLingLevel)
            {
                // DaoLing counts are keyed by the quality as a string; e.g. quality 6 with 3 spent
                // and an existing "6" of 2 gives 5.
                if (player.DaoGuo.DaoLingItems.ContainsKey(quality.ToString()))
                {
                    player.DaoGuo.DaoLingItems[quality.ToString()] += value;
                }
                else
                {
                    player.DaoGuo.DaoLingItems[quality.ToString()] = value;
                }
                var level = Helper.GetLevelNumber(quality) + "阶道灵";
                level = Helper.GetColoredText(level, colorId);
                // AddMessage shows nothing for a zero amount.
                AddMessage(level, value);
            }
            else
            {
                var level = "【" + Helper.GetLevelNumber(quality) + "阶道念】";
                level = Helper.GetColoredText(level, colorId);
                PopupMessageManager.AddMessage("消耗" + level + "并不获得道灵", "#66FF66");
            }
            player.DaoGuo.Restore();
            MessageCenter.SendMessage("DaoNianChanged");
        }

        /// <summary>
        /// ValueInt32 present means a type change; otherwise a non-empty Message carries the whole
        /// item as JSON, which replaces the old item at the same index.
        /// </summary>
        protected void DaoGuoChanged(Player player, CommonResponseModel model)
        {
            var daoGuo = player.DaoGuo.Items.Find(d => d.Id == model.Id);
            if (model.ValueInt32.HasValue)
            {
                daoGuo.Type = model.ValueInt32.Value;
                PopupMessageManager.AddMessage("【" + daoGuo.FullName + "】塑道成功", Colors.Green);
            }
            else if (!string.IsNullOrEmpty(model.Message))
            {
                var index = player.DaoGuo.Items.IndexOf(daoGuo);
                player.DaoGuo.Items[index] = LitJson.JsonMapper.ToObject<DaoGuoItem>(model.Message);
                // The popup reads FullName from the previous object, which is no longer in the
                // list after the replacement.
                PopupMessageManager.AddMessage("【" + daoGuo.FullName + "】育道成功", Colors.Green);
            }
            player.DaoGuo.Restore();
            MessageCenter.SendMessage("DaoGuoChanged");
        }

        /// <summary>
        /// Fuses MingHun of quality q (ValueInt64) at location Id into n (ValueInt32) pieces of
        /// quality q+1, spending n*(1+q); e.g. q=2, n=3 spends 9 and adds 3 at quality 3.
        /// </summary>
        protected void RongLianMingHun(Player player, CommonResponseModel model)
        {
            var mingHun = player.MingGe.MingHunItems.Find(d => d.LocationId == model.Id && d.Quality == model.ValueInt64);
            var totalToConsume = model.ValueInt32.Value * (1 + (int)model.ValueInt64.Value);
            // A stack that reaches zero or below is removed entirely.
            mingHun.Count -= totalToConsume;
            if (mingHun.Count <= 0)
            {
                player.MingGe.MingHunItems.Remove(mingHun);
            }

            player.MingGe.AddMingHun(model.Id.Value, (int)model.ValueInt64.Value + 1, model.ValueInt32.Value);
            player.MingGe.Restore();

            var location = GameData.Instance.Locations.Find(l => l.Id == model.Id);
            var locationName = Helper.GetColoredText(location.Name, location.ColorId);
            // A fixed colour id is used when no DaoGuos entry exists for the new quality.
            var colorId = 7;
            var daoGuo = GameData.Instance.DaoGuos.Find(d => d.Id == (int)model.ValueInt64.Value + 1);
            if(daoGuo != null)
            {
                colorId = daoGuo.ColorId;
            }
            var level = "【" + Helper.GetLevelNumber((int)model.ValueInt64.Value + 1) + "阶命魂】";
            level = Helper.GetColoredText(level, colorId);
            PopupMessageManager.AddMessage(
                Helper.GetColoredText(string.Format("恭喜{0}个", model.ValueInt32.Value), Colors.Green) + locationName + level,
                "#66FF66");
            MessageCenter.SendMessage("MingHunChanged");
        }

        /// <summary>
        /// Like RongLianMingHun but for DaoNian, spending n*(HeDaoBaseCout+q); e.g. q=2, n=3 spends
        /// 3*(HeDaoBaseCout+2) and adds 3 of quality 3.
        /// </summary>
        protected void HeDao(Player player, CommonResponseModel model)
        {
            var daoNian = player.DaoGuo.DaoNianItems.Find(d => d.LocationId == model.Id && d.Quality == model.ValueInt64);
            var totalToConsume = model.ValueInt32.Value * (DaoNianItem.HeDaoBaseCout + (int)model.ValueInt64.Value);
            daoNian.Count -= totalToConsume;
            if (daoNian.Count <= 0)
            {
                player.DaoGuo.DaoNianItems.Remove(daoNian);
            }

            player.DaoGuo.AddDaoNian(model.Id.Value, (int)model.ValueInt64.Value + 1, model.ValueInt32.Value);
            player.DaoGuo.Restore();

            var daoXin = GameData.Instance.DaoXins.Find(d => d.Id == model.Id);
            var daoXinName = Helper.GetColoredText(daoXin.Name, daoXin.ColorId);
            var colorId = 7;
            var daoGuo = GameData.Instance.DaoGuos.Find(d => d.Id == (int)model.ValueInt64.Value + 1);
            if (daoGuo != null)
            {
                colorId = daoGuo.ColorId;
            }
            var level = "【" + Helper.GetLevelNumber((int)model.ValueInt64.Value + 1) + "阶道念】";
            level = Helper.GetColoredText(level, colorId);
            PopupMessageManager.AddMessage(
                Helper.GetColoredText(string.Format("恭喜{0}个", model.ValueInt32.Value), Colors.Green) + daoXinName + level,
                "#66FF66");
            MessageCenter.SendMessage("DaoNianChanged");
        }

        /// <summary>
        /// Subtracts ValueInt32 from the MingHun stack at (Id, ValueInt64) and drops it at zero or
        /// below.
        /// </summary>
        protected void MingHunChange(Player player, CommonResponseModel model)
        {
            var mingHun = player.MingGe.MingHunItems.Find(d => d.LocationId == model.Id && d.Quality == model.ValueInt64);
            mingHun.Count -= model.ValueInt32.Value;
            if (mingHun.Count <= 0)
            {
                player.MingGe.MingHunItems.Remove(mingHun);
            }
            player.MingGe.Restore();
            MessageCenter.SendMessage("MingHunChanged");
        }

        /// <summary>
        /// Subtracts ValueInt32 DaoNian at (Id, ValueInt64); the label colours by the quality value
        /// itself rather than a DaoGuos lookup.
        /// </summary>
        protected void NingDao(Player player, CommonResponseModel model)
        {
            var daoNian = player.DaoGuo.DaoNianItems.Find(d => d.LocationId == model.Id && d.Quality == model.ValueInt64);
            daoNian.Count -= model.ValueInt32.Value;
            if (daoNian.Count <= 0)
            {
                player.DaoGuo.DaoNianItems.Remove(daoNian);
            }
            player.DaoGuo.Restore();
            var daoXin = GameData.Instance.DaoXins.Find(d => d.Id == model.Id);
            var daoXinName = Helper.GetColoredText(daoXin.Name, daoXin.ColorId);
            var level = "【" + Helper.GetLevelNumber((int)model.ValueInt64.Value) + "阶道念】";
            level = Helper.GetColoredText(level, (int)model.ValueInt64.Value);
            PopupMessageManager.AddMessage(string.Format("消耗{0}个{1}·{2}，凝道成功", model.ValueInt32.Value, daoXinName, level),
                "#66FF66");
            MessageCenter.SendMessage("DaoNianChanged");
        }

        protected void AutoRongHeStatus(Player player, CommonResponseModel model)
        {
            // Only an Id of 1 turns automatic fusion on; null or any other value turns it off.
            player.DaoXin.AutoRongHeStatus = model.Id == 1;
        }

        /// <summary>
        /// Consumes DaoNian at quality ValueInt64 but labels the message with quality ValueInt64 +
        /// 1.
        /// </summary>
        protected void AutoRongHeTianDao(Player player, CommonResponseModel model)
        {
            var daoNian = player.DaoGuo.DaoNianItems.Find(d => d.LocationId == model.Id && d.Quality == model.ValueInt64);
            daoNian.Count -= model.ValueInt32.Value;
            if (daoNian.Count <= 0)
            {
                player.DaoGuo.DaoNianItems.Remove(daoNian);
            }
            player.DaoGuo.Restore();
            var daoXin = GameData.Instance.DaoXins.Find(d => d.Id == model.Id);
            var daoXinName = Helper.GetColoredText(daoXin.Name, daoXin.ColorId);
            var level = "【" + Helper.GetLevelNumber((int)model.ValueInt64.Value + 1) + "阶道念】";
            level = Helper.GetColoredText(level, (int)model.ValueInt64.Value + 1);
            PopupMessageManager.AddMessage(string.Format("消耗{0}个{1}·{2}，凝道成功", model.ValueInt32.Value, daoXinName, level),
                "#66FF66");
            MessageCenter.SendMessage("DaoNianChanged");
        }

        /// <summary>
        /// A present Count means search points were gained and takes priority; otherwise a positive
        /// Id is the DaoFa found by the search.
        /// </summary>
        protected void DaoFa(Player player, CommonResponseModel model)
        {
            if (model.Count.HasValue)
            {
                player.GongFa.XunDaoPoints += model.Count.Value;
                PopupMessageManager.AddMessage(string.Format("寻道成功，获得{0}点道法值", model.Count.Value), Colors.Green);
            }
            else if (model.Id > 0)
            {
                var daoFaItem = player.GongFa.DaoFaItems.Find(d => d.Id == model.Id);
                // Only an unknown DaoFa is learned: it is inserted first with its OrderId and the
                // search points reset to 0; a DaoFa already owned shows a failure warning instead.
                if (daoFaItem == null)
                {
                    daoFaItem = new DaoFaItem(model.Id.Value);
                    daoFaItem.OrderId = model.ValueInt32.Value;
                    player.GongFa.DaoFaItems.Insert(0, daoFaItem);
                    player.GongFa.XunDaoPoints = 0;
                    player.GongFa.Restore();
                    var daoFa = GameData.Instance.DaoFas.Find(d => d.Id == model.Id);
                    var daoFaName = Helper.GetColoredText("【" + daoFa.Name + "】", Colors.Green);
                    PopupMessageManager.AddMessage("恭喜成功领悟道法" + daoFaName, "#66FF66");
                    MessageCenter.SendMessage("DaoFaChanged");
                }
                else
                {
                    PopupMessageManager.AddWarning("寻道失败，没有获得任何道法");
                }
            }
        }

        /// <summary>
        /// Sets the ShengYan count and activation flag (Count of 1) on an existing DaoFa; the cost,
        /// count times GetShengYanCost of the id, is computed only for the message.
        /// </summary>
        protected void JiHuoDaoFa(Player player, CommonResponseModel model)
        {
            var daoFaItem = player.GongFa.DaoFaItems.Find(d => d.Id == model.Id.Value);
            var shengYanPoints = model.ValueInt32.Value;
            var totalConsumed = shengYanPoints * Helper.GetShengYanCost(daoFaItem.Id);
            daoFaItem.IsActiveNew = model.Count.Value == 1;
            daoFaItem.ShengYanCount = shengYanPoints;
            if (daoFaItem.IsActiveNew)
            {
                var daoFaName = Helper.GetColoredText("【" + daoFaItem.Name + "】", daoFaItem.BigLevel);
                PopupMessageManager.AddMessage(
                    string.Format("消耗【{0}】圣言，激活道法{1}成功", totalConsumed, daoFaName), 
                    "#66FF66");
            }
            player.GongFa.Restore();
        }

        /// <summary>
        /// Swaps order with the DaoFa whose OrderId is offset below this one; e.g. order 5 with
        /// offset 1 swaps with order 4, leaving them at 4 and 5.
        /// </summary>
        protected void MoveDaoFa(Player player, CommonResponseModel model)
        {
            var offset = model.ValueInt32.Value;
            var daoFaItem = player.GongFa.DaoFaItems.Find(d => d.Id == model.Id);
            var oldDaoFaItem = player.GongFa.DaoFaItems.Find(d => d.OrderId == daoFaItem.OrderId - offset);
            // Without such a neighbour no order changes, but listeners are still notified.
            if (oldDaoFaItem != null)
            {
                oldDaoFaItem.OrderId += offset;
                daoFaItem.OrderId = oldDaoFaItem.OrderId - offset;
            }
            MessageCenter.SendMessage("MoveDaoFa");
        }

        protected void GetJiYuan(Player player, CommonResponseModel model)
        {
            // The same reward string is applied to the player and shown verbatim in the dialog.
            player.ApplyRewards(model.Message);
            DisplayMessageResult("获得奖励", model.Message);
        }

        protected void JiYuanConsumed(Player player, CommonResponseModel model)
        {
            // Id is the location and Count the level; listeners are notified only if the item
            // still has a positive count after consumption.
            var jiYuanItem = player.WorldBoss.JiYuan.Find(j => j.LocationId == model.Id && j.Level == model.Count);
            player.WorldBoss.ConsumeJiYuan(jiYuanItem);
            if (jiYuanItem.Count > 0)
                MessageCenter.SendMessage("JiYuanConsumed", model);
        }

        protected void WorldBossInfo(Player player, CommonResponseModel model)
        {
            MessageCenter.SendMessage("WorldBossInfo", model);
        }

        protected void WorldBossLogs(Player player, WorldBossLogResponseModel model)
        {
            MessageCenter.SendMessage("WorldBossLogs", model);
        }

        protected void GongDeChangeZhongZu(Player player, CommonResponseModel model)
        {
            // Both GongDe counters affect shop prices or availability, so the shop items are
            // rebuilt after each.
            player.GongDeChangeZhongZuCount = model.ValueInt32.Value;
            player.RestoreShopItems();
        }

        protected void GongDeChangeName(Player player, CommonResponseModel model)
        {
            player.GongDeChangeNameCount = model.ValueInt32.Value;
            player.RestoreShopItems();
        }

        protected void ZhuZaoMingGeUpdate(Player player, CommonResponseModel model)
        {
            // The MingGe item with this Id is expected to exist; its forge count is set and the
            // item restored.
            var mingGeItem = player.MingGe.Items.Find(d => d.Id == model.Id.Value);
            mingGeItem.ZhuZaoTimes = model.ValueInt32.Value;
            mingGeItem.Restore();
            MessageCenter.SendMessage("ZhuZaoMingGe");
        }

        protected void AutoZhuZaoStatus(Player player, CommonResponseModel model)
        {
            player.MingGe.AutoZhuZaoStatus = model.Id.Value == 1;
        }

        /// <summary>
        /// An empty ChongWuItemJson means no new pet; YaoHun and NeiDan lines are reported in every
        /// case.
        /// </summary>
        protected void ChongWu(Player player, ChongWuResponseModel model)
        {
            var builder = new StringBuilder();
            if (model.ChongWuItemJson != "")
            {
                var newChongWu = LitJson.JsonMapper.ToObject<ChongWuItem>(model.ChongWuItemJson);
                player.YuDao.ChongWus.Add(newChongWu);
                // A new pet changes many derived values, so the whole player is restored, not only
                // YuDao.
                player.Restore();
                var location = GameData.Instance.Locations.Find(d => d.Id == newChongWu.LocationId);
                var locationName = Helper.GetColoredText(location.Name, location.ColorId);
                builder.AppendLine(locationName + "·" + newChongWu.Name + "·" + Helper.GetLevelNumber(newChongWu.Jie) + "阶");
                MessageCenter.SendMessage("ChongWuChanged");
            }
            builder.AppendLine(string.Format("妖魂·{0}", model.YaoHun));
            builder.AppendLine(string.Format("内丹·{0}", model.NeiDan));
            DisplayMessageResult("获得奖励", builder.ToString());
        }

        /// <summary>
        /// The location is resolved once from model.LocationId and its name used for every line,
        /// including MingHun lines whose own location field is parsed separately.
        /// </summary>
        protected void MingGeItem(Player player, MingGeItemResponseModel model)
        {
            var location = GameData.Instance.Locations.Find(l => l.Id == model.LocationId);
            var locationName = Helper.GetColoredText(location.Name, location.ColorId);
            var builder = new StringBuilder();
            if (model.MingGeItemJson != "")
            {
                var newMingGe = LitJson.JsonMapper.ToObject<MingGeItem>(model.MingGeItemJson);
                newMingGe.Restore();
                var mainMingGe = player.MingGe.Items.Find(m => m.Id == model.LocationId);
                // The new item goes to the front of the main MingGe whose Id equals the location
                // id.
                mainMingGe.Items.Insert(0, newMingGe);
                builder.Append(locationName + "·" + newMingGe.FullName);
                builder.AppendLine();
            }
            foreach (var mingHunStr in model.MingHuns)
            {
                // Each entry is "location:quality:count", handled as in RongHeDaoGuo.
                var pair = mingHunStr.Split(':');
                var locationId = int.Parse(pair[0]);
                var quality = int.Parse(pair[1]);
                player.MingGe.AddMingHun(int.Parse(pair[0]), int.Parse(pair[1]), int.Parse(pair[2]));
                var level = "【" + Helper.GetLevelNumber(quality) + "阶命魂】";
                var colorId = GameData.Instance.DaoGuos.Find(d => d.Id == quality).ColorId;
                level = Helper.GetColoredText(level, colorId);
                builder.Append(locationName + "·" + level + "·" + pair[2]);
                builder.AppendLine();
            }
            player.MingGe.Restore();
            player.RestoreExp();
            DisplayMessageResult("获得奖励", builder.ToString());
        }

        protected void ActiveMingGe(Player player, CommonResponseModel model)
        {
            // Count selects the main MingGe and Id the child; every child is set active only if
            // its id matches, leaving at most one active.
            var mainMingGe = player.MingGe.Items.Find(d => d.Id == model.Count);
            foreach (var mingGe in mainMingGe.Items)
            {
                mingGe.IsActive = mingGe.Id == (int)model.Id;
            }
            // The activation time comes from the client clock, not from the message.
            mainMingGe.ActivateTimestamp = Helper.GetTimestamp();
            player.MingGe.Restore();
            player.RestoreExp();
            MessageCenter.SendMessage("MingGeActivated");
        }

        protected void RongLianMingGe(Player player, CommonResponseModel model)
        {
            // Removes the child MingGe (Id) from the main one (Count), then rebuilds MingGe and
            // experience.
            var mainMingGe = player.MingGe.Items.Find(d => d.Id == model.Count);
            var mingGe = mainMingGe.Items.Find(d => d.Id == model.Id);
            mainMingGe.Items.Remove(mingGe);
            player.MingGe.Restore();
            player.RestoreExp();
            MessageCenter.SendMessage("MingGeChanged");
        }

        protected void ResetDaoFa(Player player, CommonResponseModel model)
        {
            // Every DaoFa is returned to level 0, big level 1, with no ShengYan and not active;
            // the reset counter increases by one.
            foreach(var daoFaItem in player.GongFa.DaoFaItems)
            {
                daoFaItem.Level = 0;
                daoFaItem.BigLevel = 1;
                daoFaItem.ShengYanCount = 0;
                daoFaItem.IsActiveNew = false;
            }
            player.GongFa.ResetCount++;
            player.Restore();
        }

        protected void ChongZhuMingGe(Player player, MingGeItemChongZhuResponse model)
        {
            // The reissued item is parsed from JSON and its fields copied onto the existing local
            // item found by location and id, so references held elsewhere stay valid.
            var newMingGe = LitJson.JsonMapper.ToObject<MingGeItem>(model.MingGeItemJson);
            var mainMingGe = player.MingGe.Items.Find(m => m.Id == newMingGe.LocationId);
            var mingGe = mainMingGe.Items.Find(m => m.Id == newMingGe.Id);
            mingGe.Quality = newMingGe.Quality;
            mingGe.ChongZhuTimes = newMingGe.ChongZhuTimes;
            mingGe.ChongZhuTimestamp = newMingGe.ChongZhuTimestamp;
            mingGe.BuffItems.Clear();
            // Clear plus AddRange keeps the same BuffItems list instance while replacing its
            // contents.
            mingGe.BuffItems.AddRange(newMingGe.BuffItems);
            player.MingGe.Restore();
            player.RestoreExp();
            MessageCenter.SendMessage("MingGeChongZhu");
        }

        /// <summary>
        /// Fields are read from Id (location), Count (item), ValueInt32 (buff) and ValueInt64
        /// (progress); Message holds the critical multiplier as text.
        /// </summary>
        protected void CuiLianMingGeBuffItem(Player player, CommonResponseModel model)
        {
            var locationId = model.Id.Value;
            var itemId = model.Count.Value;
            var buffId = model.ValueInt32.Value;
            var progress = model.ValueInt64.Value;
            var critMultiplier = model.Message;
            var mainMingGe = player.MingGe.Items.Find(m => m.Id == locationId);
            var mingGe = mainMingGe.Items.Find(m => m.Id == itemId);
            var buff = mingGe.BuffItems.Find(i => i.Id == buffId);
            buff.Progress = (int)progress;
            player.MingGe.Restore();
            player.RestoreExp();
            // Any multiplier text other than exactly "1" is reported as a critical hit.
            if (critMultiplier != "1")
            {
                PopupMessageManager.AddMessage("淬炼" + critMultiplier + "倍暴击！", Colors.Green);
            }
        }

        protected void ReleasePet(Player player, CommonResponseModel model)
        {
            // A missing pet skips the removal but the change is still broadcast.
            var pet = player.YuDao.ChongWus.Find(c => c.Id == model.Id.Value);
            if (pet != null)
            {
                player.YuDao.ChongWus.Remove(pet);
                player.Restore();
            }
            MessageCenter.SendMessage("ChongWuChanged");
        }

        protected void QiYueChongWu(Player player, CommonResponseModel model)
        {
            var pet = player.YuDao.ChongWus.Find(c => c.Id == model.Id.Value);
            if (pet != null)
            {
                // Every pet of the same location is deactivated first, so after the assignment at
                // most one pet per location is active.
                var others = player.YuDao.ChongWus.FindAll(c => c.LocationId == pet.LocationId);
                foreach (var other in others)
                {
                    other.Active = false;
                }
                pet.Active = model.ValueInt32.Value == 1;
                player.Restore();
            }
        }

        protected void ChongWuAttribute(Player player, ChongWuAttributeResponseModel model)
        {
            var chongWu = player.YuDao.ChongWus.Find(c => c.Id == model.Id);
            if (chongWu != null)
            {
                // Attributes 0 to 5 receive Attr1 to Attr6; the pet is expected to have at least
                // six attributes.
                chongWu.Attributes[0].CurrentGrow = model.Attr1;
                chongWu.Attributes[1].CurrentGrow = model.Attr2;
                chongWu.Attributes[2].CurrentGrow = model.Attr3;
                chongWu.Attributes[3].CurrentGrow = model.Attr4;
                chongWu.Attributes[4].CurrentGrow = model.Attr5;
                chongWu.Attributes[5].CurrentGrow = model.Attr6;
                player.YuDao.Restore();
                player.RestoreAttributes();
            }
        }

        protected void FeiShengChongWu(Player player, CommonResponseModel model)
        {
            var chongWu = player.YuDao.ChongWus.Find(c => c.Id == model.Id);
            if (chongWu != null)
            {
                // The nullable Count is cast directly to int.
                chongWu.FeiShengCount = (int)model.Count;
                chongWu.Restore();
            }
        }

        /// <summary>
        /// Same shape as DaoFa for the universe: Count adds JieLing points, otherwise a new Id is a
        /// new JieWei inserted first with JieLing reset to 0, and an already-owned Id shows a
        /// failure warning.
        /// </summary>
        protected void UniverseJieWei(Player player, CommonResponseModel model)
        {
            if (model.Count.HasValue)
            {
                Global.Universe.TotalJieLing += model.Count.Value;
                PopupMessageManager.AddMessage(string.Format("炼化界灵成功，获得{0}界灵", model.Count.Value), Colors.Green);
            }
            else if (model.Id.HasValue)
            {
                var jieWei = Global.Universe.jieWeiItems.Find(j => j.Id == model.Id.Value);
                if (jieWei == null)
                {
                    jieWei = new JieWeiItem(model.Id.Value);
                    Global.Universe.jieWeiItems.Insert(0, jieWei);
                    Global.Universe.TotalJieLing = 0;
                    Global.Universe.Restore();
                    PopupMessageManager.AddMessage("恭喜获得界卫", Colors.Green);
                    MessageCenter.SendMessage("JieWeiChanged");
                }
                else
                {
                    PopupMessageManager.AddWarning("炼化界灵失败，没有获得任何界卫");
                }
            }
        }
        /// <summary>
        /// Same shape as UniverseJieWei, for FaZhe with its own points counter.
        /// </summary>
        protected void UniverseFaZhe(Player player, CommonResponseModel model)
        {
            if (model.Count.HasValue)
            {
                Global.Universe.TotalFaZhePoints += model.Count.Value;
                PopupMessageManager.AddMessage(string.Format("领悟法则成功，获得{0}规律和秩序", model.Count.Value), Colors.Green);
            }
            else if (model.Id.HasValue)
            {
                var faZhe = Global.Universe.faZheItems.Find(j => j.Id == model.Id.Value);
                if (faZhe == null)
                {
                    faZhe = new FaZheItem(model.Id.Value);
                    Global.Universe.faZheItems.Insert(0, faZhe);
                    Global.Universe.TotalFaZhePoints = 0;
                    Global.Universe.Restore();
                    var faZheData = GameData.Instance.FaZhes.Find(x => x.Id == model.Id.Value);
                    var faZheName = Helper.GetColoredText("【" + faZheData.Name + "】", Colors.Green);
                    PopupMessageManager.AddMessage("恭喜成功领悟法则" + faZheName, "#66FF66");
                    MessageCenter.SendMessage("FaZheChanged");
                }
                else
                {
                    PopupMessageManager.AddWarning("领悟法则失败，没有获得法则");
                }
            }
        }

        /// <summary>
        /// The level-up popup appears only when the new level exceeds the stored one, which is then
        /// overwritten.
        /// </summary>
        protected void UpgradeJieWei(Player player, CommonResponseModel model)
        {
            var universe = Global.Universe;
            var jieWei = universe.jieWeiItems.Find(i => i.Id == model.Id.Value);
            if (model.ValueInt32.Value > jieWei.Level)
            {
                PopupMessageManager.AddMessage("恭喜升级界卫" + jieWei.JieWeiName + "成功", Colors.Green);
            }
            jieWei.Level = model.ValueInt32.Value;
            universe.Restore();
        }


        protected void LingWuFaZheStatus(Player player, CommonResponseModel model)
        {
            // The times count is optional, but the request timestamp is always taken from
            // ValueInt64.
            if (model.Count.HasValue)
                Global.Universe.LingWuFaZheTimes = model.Count.Value;
            Global.Universe.RequestLingWuFaZheTimestamp = model.ValueInt64.Value;
        }
        
        protected void LianHuaJieLingStatus(Player player, CommonResponseModel model)
        {
            if (model.Count.HasValue)
                Global.Universe.LianHuaJieLingTimes = model.Count.Value;
            Global.Universe.RequestLianHuaJieLingTimestamp = model.ValueInt64.Value;
        }

        protected void AdjustFaZhe(Player player, CommonResponseModel model)
        {
            var faZhe = Global.Universe.faZheItems.Find(x => x.Id == model.Id.Value);
            faZhe.CurrentCultivator = model.Count.Value;
            Global.Universe.Restore();
        }

        protected void UpgradeFaZhe(Player player, CommonResponseModel model)
        {
            var universe = Global.Universe;
            var faZheItem = universe.faZheItems.Find(i => i.Id == model.Id.Value);
            var faZhe = GameData.Instance.FaZhes.Find(x => x.Id == faZheItem.Id);
            // The popup colour uses the BigLevel from before this update.
            if (model.ValueInt32.Value > faZheItem.Level)
            {
                PopupMessageManager.AddMessage(Helper.GetColoredText(faZhe.Name, faZheItem.BigLevel) +
                    Helper.GetColoredText("，成功升级", Colors.Green),
                    "#66FF66");
            }
            faZheItem.Level = model.ValueInt32.Value;
            faZheItem.BigLevel = model.Count.Value;
            universe.Restore();
        }

        protected void RemoveJieWei(Player player, CommonResponseModel model)
        {
            var universe = Global.Universe;
            var jieWei = universe.jieWeiItems.Find(i => i.Id == model.Id.Value);
            // An empty CultivatorName marks the JieWei as unassigned.
            jieWei.CultivatorName = string.Empty;
            PopupMessageManager.AddMessage("成功卸任" + jieWei.JieWeiName + "界卫", "#66FF66");
            universe.Restore();
        }

        protected void AssignJieWei(Player player, CommonResponseModel model)
        {
            var universe = Global.Universe;
            var jieWei = universe.jieWeiItems.Find(i => i.Id == model.Id.Value);
            // Name holds the assigned cultivator and Message the JieWei's display name.
            jieWei.CultivatorName = model.Name;
            jieWei.JieWeiName = model.Message;
            PopupMessageManager.AddMessage("成功任命" + jieWei.CultivatorName + "为" + jieWei.JieWeiName + "界卫", "#66FF66");
            universe.Restore();
        }

        protected void UpgradeUniverse(Player player, CommonResponseModel model)
        {
            Global.Universe.Level = model.Count.Value;
            Global.Universe.Restore();
            PopupMessageManager.AddMessage("【" + Global.Universe.Name + "】育界成功", Colors.Green);
        }


        protected void UniverseRequestAccepted(Player player, CommonResponseModel model)
        {
            player.UniverseName = model.Name;
            PopupMessageManager.AddMessage(model.Name + "造物主已经同意申请，你现已加入" + model.Name, "#66FF66");
        }

        protected void AcceptUniverseRequest(Player player, CommonResponseModel model)
        {
            var universe = Global.Universe;
            // Applied only when a universe is loaded and the logged-in user owns it; other players
            // receiving this message see nothing.
            if (universe != null && Game.Username == universe.OwnerUserName)
            {
                universe.TotalCultivator = model.Count.Value;
                universe.TotalFaith = model.CountInt64.Value;
                universe.Restore();
                PopupMessageManager.AddMessage(string.Format(@"{0}已经接受邀请，成为{1}修真者，当前共{2}修真者",
                    model.Name, universe.DisplayName, universe.TotalCultivator), "#66FF66");
            }
        }

        /// <summary>
        /// Like AcceptUniverseRequest but without the owner check or a Restore of the universe.
        /// </summary>
        protected void UniverseInviteAccepted(Player player, CommonResponseModel model)
        {
            var universe = Global.Universe;
            universe.TotalCultivator = model.Count.Value;
            universe.TotalFaith = model.CountInt64.Value;
            PopupMessageManager.AddMessage(string.Format(@"{0}已经接受邀请，成为{1}修真者，当前共{2}修真者",
                model.Name, universe.DisplayName, universe.TotalCultivator), "#66FF66");
        }

        protected void AcceptUniverseInvite(Player player, CommonResponseModel model)
        {
            player.UniverseName = model.Name;
            PopupMessageManager.AddMessage(string.Format(@"已经同意传道，你现已加入{0}", model.Name), "#66FF66");
        }

        protected void InviteCrews(Player player, CommonResponseModel model)
        {
            var universe = Global.Universe;
            universe.InviteRuJieTimes = model.Count.Value;
            universe.TotalCultivator = model.ValueInt32.Value;
            universe.InviteRuJieTimestamp = model.ValueInt64.Value;
            // The crew word follows the parity of the new cultivator total: odd picks the first
            // word, even the second; e.g. 3 gives the first.
            var crew = universe.TotalCultivator % 2 == 1 ? "道侣" : "道徒";
            PopupMessageManager.AddMessage(string.Format(@"成功传道给{0}，该{0}已加入内世界", crew), "#66FF66");
        }


        protected void InviteRuJie(Player player, CommonResponseModel model)
        {
            Global.Universe.InviteRuJieTimes = model.Count.Value;
            Global.Universe.InviteRuJieTimestamp = model.ValueInt64.Value;
            PopupMessageManager.AddMessage(string.Format(@"已向{0}传道，请等待修真者同意", model.Name), "#66FF66");
        }


        protected void RequestRuJie(Player player, CommonResponseModel model)
        {
            player.RequestRuJieTimestamp = model.ValueInt64.Value;
            PopupMessageManager.AddMessage(string.Format(@"已申请加入{0}，请耐心等待造物主同意", model.Name), "#66FF66");
        }


        protected void UniverseStatus(Player player, CommonListsResponse model)
        {
            PopupMessageManager.AddMessage(@"内世界状态已更新", "#66FF66"); 
            // Results holds six values in fixed order: age, faith, life, human, power, shang.
            Global.Universe.Age = model.Results[0];
            Global.Universe.TotalFaith = model.Results[1];
            Global.Universe.TotalLife = model.Results[2];
            Global.Universe.TotalHuman = model.Results[3];
            Global.Universe.TotalPower = model.Results[4];
            Global.Universe.TotalShang = model.Results[5];
        }

        protected void UniverseOfflineReward(Player player, CommonListsResponse model)
        {
            // Same six-slot mapping as UniverseStatus.
            Global.Universe.Age = model.Results[0];
            Global.Universe.TotalFaith = model.Results[1];
            Global.Universe.TotalLife = model.Results[2];
            Global.Universe.TotalHuman = model.Results[3];
            Global.Universe.TotalPower = model.Results[4];
            Global.Universe.TotalShang = model.Results[5];
            PopupMessageManager.AddMessage(@"内世界状态已根据离线时间更新", "#66FF66");
        }

        protected void TaSuiXuKongStatus(Player player, CommonResponseModel model)
        {
            // The times count is optional; the timestamp is always set.
            if (model.Count != null)
                Global.Universe.TaXuTimes = model.Count.Value;
            Global.Universe.RequestTaXuTimestamp = model.ValueInt64.Value;
        }


        /// <summary>
        /// Rebuilds Global.Player from decrypted JSON; Game.Login is set last, so it becomes true
        /// only if parsing and restoring succeeded.
        /// </summary>
        private void RestorePlayerInfo(string playerInfo)
        {
            try
            {
                Global.Player = LitJson.JsonMapper.ToObject<Player>(playerInfo);
                Global.Player.Restore();
                // Users listed in Config.LogUsers also switch on logging to the server.
                if (Config.LogUsers.Contains(Game.Username))
                {
                    Config.LogToServer = true;
                }
                Game.Login = true;
            }
            catch (Exception ex)
            {
                // On failure the loading screen is hidden here and a login failure warning shown,
                // and Game.Login is left unchanged.
                LogManager.Log(ex);
                UIManager.HideLoadingUI();
                PopupMessageManager.AddWarning("登录失败，请重新登录，如仍未解决请联系掌控者，传送门：123456789");
            }
        }

        /// <summary>
        /// Loads a rewards dialog, fills its "title" and "rewards" keys, starts it, and shows it;
        /// Start runs before the dialog is shown.
        /// </summary>
        private void DisplayMessageResult(string title, string message)
        {
            var rewardsDialogUI = UIManagerAdaptor.LoadUI<RewardsDialogUI>();
            rewardsDialogUI.Set("title", title);
            rewardsDialogUI.Set("rewards", message);
            rewardsDialogUI.Start();
            UIManager.ShowIUI(rewardsDialogUI);
        }

        /// <summary>
        /// Formats one line per record as resource name plus a signed, coloured amount, and joins
        /// them with Helper.NewLine.
        /// </summary>
        private string GetMaterialsMessage(IEnumerable<ResourceRecord> resourceRecords)
        {
            var builder = new List<string>();
            foreach (var resourceRecord in resourceRecords)
            {
                var valueString = string.Empty;
                switch (resourceRecord.ResourceType)
                {
                    case ResourceType.DaoHang:
                        // DaoHang values convert to years and days; the years part is dropped when
                        // zero, e.g. 0 years 40 days shows as days only.
                        var daoHangValue = DaoHang.GetDaoHangValue(resourceRecord.Value.Value);
                        if (daoHangValue.Years > 0)
                            valueString = string.Format("{0}年{1}天", daoHangValue.Years, daoHangValue.Days);
                        else
                            valueString = string.Format("{0}天", daoHangValue.Days);
                        break;
                    case ResourceType.Exp:
                        // For Exp an integer Value is shown as minutes, otherwise the big-number
                        // amount is formatted.
                        if (resourceRecord.Value.HasValue)
                            valueString = string.Format("{0}分钟", resourceRecord.Value.Value);
                        else if (resourceRecord.Number != null)
                            valueString = Global.GetExpDisplayString(resourceRecord.Number.Number, Colors.Green);
                        break;
                    default:
                        if (resourceRecord.Value.HasValue)
                            valueString = string.Format("{0}点", resourceRecord.Value.Value);
                        else if (resourceRecord.Number != null)
                            valueString = Global.GetExpDisplayString(resourceRecord.Number.Number, Colors.Green);
                        break;
                }
                // A negative Value stays as formatted and turns red; otherwise a plus is prefixed
                // in green. e.g. 30 gives " +30" with its unit and -5 gives " -5" in red.
                if (resourceRecord.Value.HasValue)
                    valueString = resourceRecord.Value.Value < 0
                        ? Helper.GetColoredText(" " + valueString, Colors.Red)
                        : Helper.GetColoredText(" +" + valueString, Colors.Green);
                else if (resourceRecord.Number != null)
                    valueString = resourceRecord.Number.Number < Number.Zero
                        ? " " + Global.GetExpDisplayString(resourceRecord.Number.Number.Minus(), Colors.Red)
                        : " +" + Global.GetExpDisplayString(resourceRecord.Number.Number, Colors.Green);
                builder.Add(Constant.GetResourceName(resourceRecord.ResourceType) + valueString);
            }
            return string.Join(Helper.NewLine, builder);
        }

        /// <summary>
        /// Zero shows nothing; a positive value shows a green reward line, and a negative value
        /// shows a cost warning with its magnitude, e.g. -5 shows 5.
        /// </summary>
        private void AddMessage(string resource, long value)
        {
            if (value > 0)
                PopupMessageManager.AddMessage(string.Format("{0} {1}【{2}】", Constant.Reward, value, resource), Colors.Green);
            else if (value < 0)
                PopupMessageManager.AddWarning(string.Format("{0}{1}【{2}】", Constant.Cost, -value, resource));
        }

        /// <summary>
        /// Same rules as the long overload, using Number comparisons and Minus for the cost
        /// magnitude.
        /// </summary>
        private void AddMessage(string resource, Number value)
        {
            if (value > Number.Zero)
                PopupMessageManager.AddMessage(Constant.Reward + " " + value.ToUnitString("", "", 2) + "【" + resource + "】",
                    Colors.Green);
            else if (value < Number.Zero)
                PopupMessageManager.AddWarning(Constant.Cost + value.Minus().ToUnitString("", "", 2) + "【" + resource + "】");
        }

        /// <summary>
        /// Rewards are applied and collected into one dialog, counting only records with an integer
        /// Value; other updates apply each record and pop one message per Value and per Number.
        /// </summary>
        protected void Materials(Player player, MaterialsResponseModel model)
        {
            if (model.IsRewards)
            {
                var records = new List<ResourceRecord>();
                foreach (var resourceRecord in model.Materials)
                {
                    if(resourceRecord.Value.HasValue)
                    {
                        // UpdateMaterial returns the amount to report, which is shown instead of
                        // the raw server value.
                        var consumeValue = player.UpdateMaterial(resourceRecord.ResourceType, resourceRecord.Value.Value);
                        records.Add(new ResourceRecord(resourceRecord.ResourceType, consumeValue));
                    }
                }
                DisplayMessageResult("获得奖励", GetMaterialsMessage(records));
            }
            else
            {
                foreach (var resourceRecord in model.Materials)
                {
                    if (resourceRecord.Value.HasValue)
                    {
                        var consumeValue = player.UpdateMaterial(resourceRecord.ResourceType, resourceRecord.Value.Value);
                        AddMessage(Constant.GetResourceName(resourceRecord.ResourceType), consumeValue);
                    }
                    if (resourceRecord.Number != null)
                    {
                        var consumeNumber = player.UpdateMaterial(resourceRecord.ResourceType, resourceRecord.Number.Number);
                        AddMessage(Constant.GetResourceName(resourceRecord.ResourceType), consumeNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Same as Materials but applied to Global.Universe and using only integer Values; every
        /// record is expected to carry one.
        /// </summary>
        protected void UniverseMaterials(Player player, MaterialsResponseModel model)
        {
            var universe = Global.Universe;
            if (model.IsRewards)
            {
                var records = new List<ResourceRecord>();
                foreach (var resourceRecord in model.Materials)
                {
                    var consumeValue = universe.UpdateMaterial(resourceRecord.ResourceType, resourceRecord.Value.Value);
                    records.Add(new ResourceRecord(resourceRecord.ResourceType, consumeValue));
                }
                DisplayMessageResult("获得奖励", GetMaterialsMessage(records));
            }
            else
            {
                foreach (var resourceRecord in model.Materials)
                {
                    var consumeValue = universe.UpdateMaterial(resourceRecord.ResourceType, resourceRecord.Value.Value);
                    AddMessage(Constant.GetResourceName(resourceRecord.ResourceType), consumeValue);
                }
            }
        }

        /// <summary>
        /// ValueInt32 is the new request total; the popup shows the difference, e.g. 40 to 45 shows
        /// +5. A present Id marks an ad watch and stores the count, the client time and an
        /// analytics event.
        /// </summary>
        protected void DaoXin(Player player, CommonResponseModel model)
        {
            var delta = model.ValueInt32.Value - player.DaoXin.TotalRequestedCount;
            player.DaoXin.TotalRequestedCount = model.ValueInt32.Value;
            if(model.Id.HasValue)
            {
                player.DaoXin.RequestedCount = model.Id.Value;
                player.DaoXin.RequestAdTimestamp = Helper.GetTimestamp();
                AnalysisAdaptor.AddEvent(AnalysisType.WatchAd);
            }
            if(model.Count.HasValue)
            {
                player.DaoXin.RemainAdCount = model.Count.Value;
            }
            player.DaoXin.Restore();
            AddMessage(Constant.GetResourceName(ResourceType.DaoXin), delta);
            MessageCenter.SendMessage("DaoXin");
        }

        /// <summary>
        /// Same pattern as DaoXin for XianYuan: the difference from the old total is reported, and
        /// a present Id records the count, the client time and an analytics event.
        /// </summary>
        protected void XianYuan(Player player, CommonResponseModel model)
        {
            var delta = model.ValueInt32.Value - player.XianYuan.TotalCount;
            player.XianYuan.TotalCount = model.ValueInt32.Value;
            if(model.Id.HasValue)
            {
                player.XianYuan.Count = model.Id.Value;
                player.XianYuan.Timestamp = Helper.GetTimestamp();
                AnalysisAdaptor.AddEvent(AnalysisType.XianYuan);
            }
            player.XianYuan.Restore();
            AddMessage(Constant.GetResourceName(ResourceType.XianYuan), delta);
            MessageCenter.SendMessage(Constant.XianYuanChanged);
        }

        protected void TianFuDianChanged(Player player, CommonResponseModel model)
        {
            // The difference is old used minus new used, so spending points gives a negative value
            // shown as a cost; e.g. 3 to 5 shows a cost of 2.
            var delta = player.TianFu.UsedTianFuDian - model.ValueInt32.Value;
            player.TianFu.UsedTianFuDian = model.ValueInt32.Value;
            AddMessage("天赋点", delta);
        }

        protected void ShiDaoBuff(Player player, CommonResponseModel model)
        {
            player.ShiDao.BuffCount = model.Id.Value;
            player.ShiDao.BuffPercent = model.ValueInt32.Value;
            player.ShiDao.RequestBuffTimestamp = model.ValueInt64.Value;
        }

        protected void YuDao(Player player, CommonResponseModel model)
        {
            player.YuDao.Level = model.ValueInt32.Value;
            player.YuDao.Restore();
        }

        protected void TiaoZhanYaoYu(Player player, CommonResponseModel model)
        {
            // The YaoYu with this Id is expected to exist; its progress is replaced and YuDao
            // rebuilt.
            var yaoYu = player.YuDao.YaoYuItems.Find(y => y.Id == model.Id.Value);
            yaoYu.Progress = model.ValueInt32.Value;
            player.YuDao.Restore();
        }

        protected void WuDaoStatus(Player player, CommonResponseModel model)
        {
            // A null or zero Id clears the current learning task; otherwise a new task is built
            // from Id and ValueInt64.
            if (!model.Id.HasValue || model.Id.Value == 0)
            {
                player.DaoXin.LearningTask = null;
            }
            else
            {
                player.DaoXin.LearningTask = new XiuZhenTask(model.Id.Value, model.ValueInt64.Value);
            }
            MessageCenter.SendMessage("DaoXin");
        }

        protected void RongHeTianDaoStatus(Player player, CommonResponseModel model)
        {
            var daoXinItem = player.DaoXin.DaoXinItems.Find(d => d.Id == model.Id.Value);
            // ProcessTask keeps, creates or clears the fusion task according to ValueInt32.
            daoXinItem.RongHeTask = ProcessTask(daoXinItem.RongHeTask, daoXinItem.Id, model);
            MessageCenter.SendMessage("RONGHETIANDAO");
        }

        protected void ExploreFudi(Player player, CommonResponseModel model)
        {
            // Finds or creates the XianYuan item. ValueInt32 of 1 means exploration finished and
            // clears the task; any other value, including null, starts a new task.
            var xianYuanItem = player.XianYuan.Items.Find(d => d.Id == model.Id.Value);
            if(xianYuanItem == null)
            {
                xianYuanItem = new XianYuanItem();
                xianYuanItem.Id = model.Id.Value;
                xianYuanItem.Restore();
                player.XianYuan.Items.Add(xianYuanItem);
            }
            if(model.ValueInt32 == 1)
            {
                player.XianYuan.ExploreTask = null;
                // A zero ValueInt64 counts one more empty exploration; a non-zero value resets
                // that count and records the made items.
                if (model.ValueInt64 == 0L)
                {
                    xianYuanItem.ExploredTimes++;
                }
                else
                {
                    xianYuanItem.ExploredTimes = 0;
                    xianYuanItem.MadeItems = (int)model.ValueInt64.Value;
                    player.XianYuan.Restore();
                }
            }
            else
            {
                player.XianYuan.ExploreTask = new XiuZhenTask(model.Id.Value, model.ValueInt64.Value);
            }
            MessageCenter.SendMessage("EXPLOREFUDI", model.Id.Value);
        }

        protected void SweepFudiStatus(Player player, CommonResponseModel model)
        {
            var xianYuanItem = player.XianYuan.Items.Find(d => d.Id == model.Id.Value);
            xianYuanItem.SweepTask = ProcessTask(xianYuanItem.SweepTask, xianYuanItem.Id, model);
            MessageCenter.SendMessage("SWEEPFUDISTATUS");
        }

        protected void MiJingStatus(Player player, CommonResponseModel model)
        {
            player.MiJing.StartTime = model.ValueInt64.Value;
            player.MiJing.TotalTimestamp = model.ValueInt32.Value;
        }
        
        protected void DaoHangStatus(Player player, CommonResponseModel model)
        {
            var daoHangItem = player.DaoXin.DaoXinItems.Find(d => d.Id == model.Id.Value);
            daoHangItem.DaoHangWuDaoTask = ProcessTask(daoHangItem.DaoHangWuDaoTask, daoHangItem.Id, model);
            MessageCenter.SendMessage("DAOHANGWUDAOSTATUS");
        }

        protected void ShouHuJinDiStatus(Player player, CommonResponseModel model)
        {
            // No item object exists here, so Id is passed straight in as the task id.
            player.JinDi.ShouHuTask = ProcessTask(player.JinDi.ShouHuTask, model.Id.Value, model);
            MessageCenter.SendMessage("ShouHuJinDiStatusChanged");
        }

        protected void WenDaoStatus(Player player, CommonResponseModel model)
        {
            // The request count is optional; the timestamp is always set.
            if(model.ValueInt32.HasValue)
            {
                player.DaoYin.WenDaoRequestCount = model.ValueInt32.Value;
            }
            player.DaoYin.WenDaoTimestamp = model.ValueInt64.Value;
        }

        protected void QianNengStatus(Player player, CommonResponseModel model)
        {
            // The task is updated first; the QianNeng counter then grows by Count, which needs a
            // local XianYuan item with this Id.
            player.DaoYin.QianNengTask = ProcessTask(player.DaoYin.QianNengTask, model.Id.Value, model);
            var xianYuanItem = player.XianYuan.Items.Find(d => d.Id == model.Id.Value);
            if(model.Count.HasValue)
            {
                xianYuanItem.QianNengTimes += model.Count.Value;
            }
            MessageCenter.SendMessage("QianNengStatus");
        }

        protected void XunDaoStatus(Player player, CommonResponseModel model)
        {
            if (model.ValueInt32.HasValue)
            {
                player.GongFa.XunDaoRequestedCount = model.ValueInt32.Value;
            }
            player.GongFa.XunDaoTimestamp = model.ValueInt64.Value;
        }

        protected void ZhuZaoMingGeStatus(Player player, CommonResponseModel model)
        {
            var mingGeItem = player.MingGe.Items.Find(d => d.Id == model.Id.Value);
            mingGeItem.ZhuZaoTask = ProcessTask(mingGeItem.ZhuZaoTask, mingGeItem.Id, model);
            MessageCenter.SendMessage("ZhuZaoMingGe");
        }

        protected void SweepYaoYuStatus(Player player, CommonResponseModel model)
        {
            var yaoYuItem = player.YuDao.YaoYuItems.Find(d => d.Id == model.Id.Value);
            yaoYuItem.SweepTask = ProcessTask(yaoYuItem.SweepTask, yaoYuItem.Id, model);
            MessageCenter.SendMessage("SweepYaoYuStatus");
        }


        /// <summary>
        /// Shared by the *Status handlers: a positive ValueInt32 keeps the existing task or creates
        /// one from id and ValueInt64, then sets TotalTimes; zero or less returns null. ValueInt64
        /// is read only when a task is created.
        /// </summary>
        private XiuZhenTask ProcessTask(XiuZhenTask task, int id, CommonResponseModel dataModel)
        {
            if (dataModel.ValueInt32.Value > 0)
            {
                if (task == null)
                {
                    task = new XiuZhenTask(id, dataModel.ValueInt64.Value);
                }
                // e.g. an existing task and a ValueInt32 of 3 returns the same object with
                // TotalTimes 3.
                task.TotalTimes = dataModel.ValueInt32.Value;
            }
            else
            {
                task = null;
            }
            return task;
        }

        protected void UpgradePlayer(Player player, PlayerUpgradeResponseModel model)
        {
            // Only Succeeded changes state; the other results show a popup, and any result not
            // listed does nothing.
            switch (model.Result)
            {
                case CharactorUpgradeResult.Succeeded:
                    player.Level = model.Level;
                    player.Exp.Level = player.Level;
                    // A full Restore runs when the new level leaves remainder 1 modulo 100 (1,
                    // 101, 201, ...); other levels only recalculate experience.
                    if (player.Level % 100 == 1) player.Restore();
                    else player.RestoreExp();
                    AnalysisAdaptor.AddEvent(AnalysisType.Upgrade);
                    PopupMessageManager.AddMessage("恭喜升级", Colors.Green);
                    break;
                case CharactorUpgradeResult.Failed:
                    PopupMessageManager.AddWarning("修为不足以抵挡天劫，请道友潜心修炼！");
                    break;
                case CharactorUpgradeResult.HasPoJie:
                    PopupMessageManager.AddMessage("界面已经打开，请道友渡劫升入上一界", Colors.Green);
                    break;
                case CharactorUpgradeResult.HasNotPoJie:
                    PopupMessageManager.AddWarning("界面被天道压制，无法破界，请道友等待破界时机，满足破界条件后当日12点或者21点开启新界面!");
                    break;
                case CharactorUpgradeResult.CanNotPoJie:
                    PopupMessageManager.AddWarning("此界尚未被破，需要更多的道友方能破界！");
                    break;
                case CharactorUpgradeResult.DidNotPoJie:
                    PopupMessageManager.AddWarning("界面已破，但是道友尚自身并未通过破界考验，请先行破界！");
                    break;
            }
        }

        protected void UpgradePractice(Player player, CommonResponseModel model)
        {
            // Count selects the feature type, Id the entry and ValueInt32 its new value, which is
            // updated in place or added.
            var featureType = (FeatureType)model.Count.Value;
            var baseFeature = Helper.GetBaseFeature(player, featureType);
            
            if (baseFeature.MadeItems.ContainsKey(model.Id.Value))
            {
                baseFeature.MadeItems.Get(model.Id.Value).Value = model.ValueInt32.Value;
            }
            else
            {
                baseFeature.MadeItems.Add(new KVIntInt(model.Id.Value, model.ValueInt32.Value));
            }
            player.RestoreFeature(baseFeature);
            MessageCenter.SendMessage("BuffChanged", featureType);
        }

        protected void UpgradeChongWu(Player player, CommonResponseModel model)
        {
            var chongWu = player.YuDao.ChongWus.Find(c => c.Id == model.Id);
            if (chongWu != null)
            {
                chongWu.Level = model.ValueInt32.Value;
                player.YuDao.Restore();
                player.RestoreAttributes();
            }
        }

        protected void UpgradeDaoGuo(Player player, CommonResponseModel model)
        {
            // Guards against a null model or missing ValueInt32; the DaoGuo with this Id is
            // expected to exist.
            if (model != null && model.ValueInt32.HasValue)
            {
                var daoGuo = player.DaoGuo.Items.Find(d => d.Id == model.Id);
                daoGuo.Level = model.ValueInt32.Value;
                player.DaoGuo.Restore();
            }
        }

        protected void EnhanceZhuangBei(Player player, CommonResponseModel model)
        {
            var id = model.Id.Value;
            // An Id of 0 means the enhancement failed and nothing is changed.
            if (id == 0)
            {
                PopupMessageManager.AddWarning("装备强化失败，等级不变");
            }
            else
            {
                var zhuangBeiItem = player.ZhuangBei.Items.Find(z => z.Id == id);
                zhuangBeiItem.QiangHuaLevel = model.ValueInt32.Value;
                player.ZhuangBei.Restore();
                PopupMessageManager.AddMessage(string.Format(@"装备强化成功，装备+{0}", zhuangBeiItem.QiangHuaLevel), Colors.Green);
            } 
        }

        protected void UpgradeZhuangBei(Player player, CommonResponseModel model)
        {
            var id = model.Id.Value;
            var zhuangBeiItem = player.ZhuangBei.Items.Find(z => z.Id == id);
            zhuangBeiItem.Level = model.ValueInt32.Value;
            player.ZhuangBei.Restore();
            PopupMessageManager.AddMessage("升级装备成功", Colors.Green);
        }

        protected void UpgradeTianFu(Player player, CommonResponseModel model)
        {
            var tianFuItem = player.TianFu.Items.Find(i => i.Id == model.Id.Value);
            var tianFu = GameData.Instance.TianFus.Find(t => t.Id == tianFuItem.Id);
            // The popup appears only when the level rises; the level is stored either way before
            // talents are rebuilt.
            if (model.ValueInt32.Value > tianFuItem.Level)
            {
                PopupMessageManager.AddMessage("【" + tianFu.Name + "】天赋成功升级",
                    Colors.Green);
            }
            tianFuItem.Level = model.ValueInt32.Value;
            player.TianFu.Restore(player.ZhongZu.Id);
        }

        protected void UpgradeXiangXing(Player player, CommonResponseModel model)
        {
            var xiangXingItem = player.XiangXing.Items.Find(i => i.Id == model.Id.Value);
            var xiangXing = GameData.Instance.XiangXings.Find(x => x.Id == xiangXingItem.Id);
            // On a level rise the cost shown is new level minus old, e.g. 4 to 7 reports 3 points.
            if (model.ValueInt32.Value > xiangXingItem.Level)
            {
                PopupMessageManager.AddMessage(Helper.GetColoredText(xiangXing.Name, Constant.GetXiangXingColor(xiangXingItem.Type)) +
                    Helper.GetColoredText("，成功升级", Colors.Green),
                    "#66FF66");
                PopupMessageManager.AddWarning(string.Format("消耗{0}相性点", model.ValueInt32.Value - xiangXingItem.Level));
            }
            xiangXingItem.Level = model.ValueInt32.Value;
            player.XiangXing.Restore();
        }

        protected void UpgradeDaoShu(Player player, CommonResponseModel model)
        {
            if(model != null)
            {
                // Inserts or updates the DaoShu entry, then derives the ShenHun count from the
                // GongFa.ShenHun DaoShu buff after GongFa is restored.
                var daoShu = player.GongFa.DaoShuItems.Find(d => d.Key == model.Id);
                if(daoShu == null)
                {
                    daoShu = new KVIntInt(model.Id.Value, model.ValueInt32.Value);
                    player.GongFa.DaoShuItems.Add(daoShu);
                }
                else
                {
                    daoShu.Value = model.ValueInt32.Value;
                }
                player.GongFa.Restore();
                player.ShenHun.Count = player.GongFa.GetDaoShuBuff(GongFa.ShenHun);
                player.ShenHun.Restore();
                var daoShuData = GameData.Instance.DaoShus.Find(d => d.Id == model.Id);
                PopupMessageManager.AddMessage(daoShuData.Name + "升级成功", Colors.Green);
            }
        }

        protected void UpgradeDaoFa(Player player, CommonResponseModel model)
        {
            // ValueInt32 is the new level and ValueInt64 the big level, which also colours the
            // name in the popup.
            var daoFaItem = player.GongFa.DaoFaItems.Find(d => d.Id == model.Id.Value);
            daoFaItem.Level = model.ValueInt32.Value;
            daoFaItem.BigLevel = (int)model.ValueInt64.Value;
            daoFaItem.Restore();
            var daoFa = GameData.Instance.DaoFas.Find(d => d.Id == model.Id.Value);
            var daoFaName = Helper.GetColoredText("【" + daoFa.Name + "】", daoFaItem.BigLevel);
            PopupMessageManager.AddMessage(
                "恭喜升级道法" + daoFaName + "成功",
                Colors.Green);
        }

        protected void UpgradeLuDing(Player player, CommonResponseModel model)
        {
            player.Equipment.LuDingLevel = model.ValueInt32.Value;
            player.Equipment.Restore();
            PopupMessageManager.AddMessage("恭喜升级炼器炉成功", Colors.Green);
        }

        protected void UpgradeQiDao(Player player, CommonResponseModel model)
        {
            player.Equipment.Level = model.ValueInt32.Value;
            player.Equipment.Restore();
            PopupMessageManager.AddMessage("恭喜修炼器道成功", Colors.Green);
        }
    }
}
