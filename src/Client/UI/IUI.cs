/*
 * Defines the UI contract and shared UI types: UIManager gives an IUI its GameObject, calls Start,
 * then shows it according to its UIShowMode.
 */
using System;
using UnityEngine;

namespace XiuZhen.Client.UI
{
    public interface IUI
    {
        void Start();

        void SetGameObject(GameObject gameObject);

        GameObject GetGameObject();
    }

    /// <summary>
    /// ShowIUI acts on Single, HideOther and MultiFullScreen; the other two modes only add the UI
    /// on top.
    /// </summary>
    public enum UIShowMode
    {
        /// <summary>关闭其他全部界面</summary>
        Single,
        /// <summary>隐藏其他界面，关闭时恢复</summary>
        HideOther,
        /// <summary>全屏，同HideOther</summary>
        MultiFullScreen,
        /// <summary>显示在其他界面之上</summary>
        HideOtherBelow,
        /// <summary>显示在其他界面之上</summary>
        OnlyHideNormalAndChildren
    }

    public enum UIHideMode
    {
        Destroy
    }

    public enum DialogButtons
    {
        OK,
        OkCancel
    }

    public class RepeatAction
    {
        public Action Action;
        public float Seconds;
        public float Elapsed;
        public bool Destroyed;
    }

    public static class ComponentExtensions
    {
        /// <summary>
        /// childName goes to Transform.Find, so it may be a slash path; a missing child gives null.
        /// </summary>
        public static T GetChildComponent<T>(this Component component, string childName) where T : Component
        {
            return UIManager.GetChildComponent<T>(component.gameObject, childName);
        }
    }
}
