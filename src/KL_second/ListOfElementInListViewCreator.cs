/*
 * Builds one ElementInListView from a single list element. It picks the element's runtime type
 * with a pattern switch and passes the same type string and Functions value through unchanged.
 */
using Common;
using System;

namespace KL_second
{
    #region ElementInListView
    public static partial class ListOfElementInListViewCreator
    {
        /// <summary>
        /// Turns one list element into the text the ElementInListView checks and colour helpers
        /// expect: a bool as "Да"/"Нет", a key byte as its key state, a state object as its text.
        /// </summary>
        private static ElementInListView CreateElement(object element, string type, Functions f)
        {
            // Cases are tried top to bottom. The guarded byte case must stay above the plain byte
            // case, or key bytes would reach the numeric constructor instead of Key.toStr.
            switch (element)
            {
                case bool value:
                    return new ElementInListView(Fire.ToStr(value, "Да", "Нет"), type, f);
                case byte value when f == Functions.CHECK_KEY:
                    return new ElementInListView(Key.toStr(value), type, f);
                case byte value:
                    return new ElementInListView(value, type, f);
                case int value:
                    return new ElementInListView(value, type, f);
                case double value:
                    return new ElementInListView(value, type, f);
                case IonistersState value:
                    // One IonistersState feeds two table columns: CHECK_IONISTER_CHARGE shows its
                    // Charge, and any other function shows its State.
                    return new ElementInListView(f == Functions.CHECK_IONISTER_CHARGE ? value.Charge : value.State, type, f);
                case HeatingElement value:
                    return new ElementInListView(value.State, type, f);
                case IprButtonState value:
                    return new ElementInListView(value.State, type, f);
                case UdpButtonState value:
                    return new ElementInListView(value.State, type, f);
                case UdpCaseState value:
                    return new ElementInListView(value.State, type, f);
                case Connection value:
                    return new ElementInListView(value.Connect, type, f);
                default:
                    // Types not listed above end here as text. A null element matches none of the
                    // type patterns, so it also takes this branch.
                    return new ElementInListView(Convert.ToString(element), type, f);
            }
        }
    }
    #endregion ElementInListView
}
