/*
 * Integer spinner: the minus and plus buttons and typed edits keep the field's number inside the
 * range set by SetRange. Every change raises NumberChanged with a null argument, so the callback
 * receives no value.
 */
using System;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class NumberSelectorUI : BaseUI
    {
        private Button decreaseButton;
        private InputField inputField;
        private Button increaseButton;
        /// <summary>
        /// Both bounds are 0 until SetRange is called, so before that every value clamps to 0.
        /// </summary>
        private int minValue;
        private int maxValue;

        public Action<object> NumberChanged;

        protected override void StartCore()
        {
            this.decreaseButton = this.GetChildComponent<Button>("ButtonDecrease");
            this.increaseButton = this.GetChildComponent<Button>("ButtonIncrease");
            this.inputField = this.GetChildComponent<InputField>("InputField");

            this.decreaseButton.onClick.AddListener(this.Decrease);
            this.increaseButton.onClick.AddListener(this.Increase);
            this.inputField.onEndEdit.AddListener(this.InputChanged);
        }

        protected override void UpdateCore()
        {
            base.UpdateCore();
            this.NeedUpdate = false;
        }

        /// <summary>
        /// The field's current text is not re-clamped here, only on the next button press or edit.
        /// </summary>
        public void SetRange(int min, int max)
        {
            this.minValue = min;
            this.maxValue = max;
        }

        private void Increase()
        {
            // int.Parse throws on non-numeric text, so the field must already hold a number when a
            // button is pressed.
            var value = int.Parse(this.inputField.text);
            value++;
            // Increase applies only the upper bound. With a max of 10, the text 10 stays 10.
            this.inputField.text = Math.Min(value, this.maxValue).ToString();
            this.NumberChanged?.Invoke(null);
        }

        private void Decrease()
        {
            var value = int.Parse(this.inputField.text);
            value--;
            this.inputField.text = Math.Max(value, this.minValue).ToString();
            this.NumberChanged?.Invoke(null);
        }

        private void InputChanged(string value)
        {
            // Unparsable text, including empty text, falls back to the minimum, and other values
            // are clamped. With a range of 1–99, "150" becomes 99 and "-3" becomes 1.
            if (!int.TryParse(value, out var intValue))
            {
                intValue = this.minValue;
            }

            if (intValue < this.minValue)
            {
                intValue = this.minValue;
            }
            else if (intValue > this.maxValue)
            {
                intValue = this.maxValue;
            }

            this.inputField.text = intValue.ToString();
            this.NumberChanged?.Invoke(null);
        }
    }
}
