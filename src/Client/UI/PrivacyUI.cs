/*
 * Shows a privacy screen that can be returned from and does no setup of its own on start.
 */
using UnityEngine;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class PrivacyUI : BaseUI
    {
        protected override bool IsReturnable
        {
            get
            {
                return true;
            }
        }

        protected override void StartCore()
        {
        }
    }
}
