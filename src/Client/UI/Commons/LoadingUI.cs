/*
 * A wait mask: ShowIUI neither closes nor hides anything for HideOtherBelow, so the shown UI stays
 * as it is beneath it. StartCore labels its Text child.
 */
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    /// <summary>
    /// 等待服务器应答时的遮罩
    /// </summary>
    public class LoadingUI : BaseUI
    {
        public override UIShowMode GetShowMode()
        {
            return UIShowMode.HideOtherBelow;
        }

        protected override void StartCore()
        {
            this.GetChildComponent<Text>("Text").text = "加载中……";
        }
    }
}
