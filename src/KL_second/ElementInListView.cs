/*
 * Builds the text and colour for one cell of the main window's device list. Each ElementInListView
 * constructor turns its value into a string and passes it, with the device type name and a
 * Functions selector, to SetElementValue. That method usually replaces the value with "-" when the
 * type has no such reading, then takes a colour from a helper. ListOfElementInListViewCreator
 * walks a list of device numbers, looks up each device's type in AllMaState.Type and builds the
 * elements. ListViewColumnSorter orders ListView rows by one column, by number when both cells
 * parse as decimals and by case-insensitive text otherwise.
 */
using Common;
using MA;
using Modbus.Device;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace KL_second
{
    #region ElementInListView
    //Элемент списка в главном окне
    public class ElementInListView
    {
        /// <summary>
        /// Each overload converts its value to a string and calls SetElementValue, so every later
        /// check works on text.
        /// </summary>
        public ElementInListView(string elementValue, string type, Functions f)
        {
            SetElementValue(elementValue, type, f);
        }
        public ElementInListView(int elementValue, string type, Functions f)
        {
            SetElementValue(Convert.ToString(elementValue), type, f);
        }
        public ElementInListView(double elementValue, string type, Functions f)
        {
            // Convert.ToString formats a double with the current culture, so the decimal separator
            // follows the system settings.
            SetElementValue(Convert.ToString(elementValue), type, f);
        }
        public ElementInListView(bool elementValue, string type, Functions f)
        {
            // A bool becomes "True" or "False".
            SetElementValue(Convert.ToString(elementValue), type, f);
        }
        public ElementInListView(byte elementValue, string type, Functions f)
        {
            SetElementValue(Convert.ToString(elementValue), type, f);
        }
        public string ElementValue { get; private set; }

        public Color ElementColor { get; private set; }

        //Ставим параметры в соотвествии с выбранным методом 
        private void SetElementValue(string elementValue, string type, Functions f)
        {
            // A selector with no case here leaves ElementValue null and ElementColor at
            // Color.Empty.
            switch (f)
            {
                default:
                    break;

                // The cell shows the device type name, and the passed value is ignored.
                case Functions.CHECK_TYPE:
                    ElementValue = CheckType(elementValue, type);
                    ElementColor = Color.Black;
                    break;

                case Functions.CHECK_FOR_ALL:
                    ElementColor = Color.Black;
                    ElementValue = elementValue;
                    break;

                // Types outside the fire-detector set get "-", and Fire.GetColor then receives "-"
                // rather than a reading.
                case Functions.CHECK_IS_FIRE:
                    ElementValue = CheckIsFire(elementValue, type);
                    ElementColor = Fire.GetColor(ElementValue);
                    break;

                // Warnings are gated by the same type set as temperatures.
                case Functions.CHECK_WARNING:
                    ElementValue = CheckTemperatures(elementValue, type);
                    ElementColor = Fire.GetColor(ElementValue);
                    break;

                case Functions.CHECK_FOR_NUMBER:
                    ElementValue = CheckForNumber(elementValue, type);
                    ElementColor = Color.Black;
                    break;

                case Functions.CHECK_IONISTER_STATE:
                    ElementValue = CheckIonisterState(elementValue, type);
                    ElementColor = IonistersState.GetStateColor(ElementValue);
                    break;

                // Charge, heating element and voltage all reuse the ionister type set: ИПТСИ,
                // ИППСИ, МКС and ИПД-И.
                case Functions.CHECK_IONISTER_CHARGE:
                    ElementValue = CheckIonisterState(elementValue, type);
                    ElementColor = IonistersState.GetChargeColor(ElementValue);
                    break;

                case Functions.CHECK_HEATING_ELEMENT:
                    ElementValue = CheckIonisterState(elementValue, type);
                    ElementColor = HeatingElement.GetColor(ElementValue);
                    break;

                case Functions.CHECK_VOLTAGE:
                    ElementValue = CheckIonisterState(elementValue, type);
                    ElementColor = Color.Black;
                    break;

                // Key, blocking and connection values are shown unchanged for every device type.
                case Functions.CHECK_KEY:
                    ElementValue = elementValue;
                    ElementColor = Key.GetColor(ElementValue);
                    break;

                case Functions.CHECK_BLOCKING:
                    ElementValue = elementValue;
                    ElementColor = Fire.GetColor(ElementValue);
                    break;

                case Functions.CHECK_TEMPERATURES:
                    ElementValue = CheckTemperatures(elementValue, type);
                    ElementColor = Color.Black;
                    break;

                case Functions.CHECK_SENSOR:
                    ElementValue = CheckTemperatures(elementValue, type);
                    ElementColor = Sensor.GetColor(ElementValue);
                    break;

                case Functions.CHECK_IPD:
                    ElementValue = CheckIPD(elementValue, type);
                    ElementColor = Sensor.GetColor(ElementValue);
                    break;

                // The In2/In4 and Out2/Out4 gates accept different type sets, but the In cases
                // share one colour helper and the Out cases share another.
                case Functions.CHECK_IN2:
                    ElementValue = CheckIn2(elementValue, type);
                    ElementColor = InOutElement.SetInColor(ElementValue);
                    break;

                case Functions.CHECK_OUT2:
                    ElementValue = CheckOut2(elementValue, type);
                    ElementColor = InOutElement.SetOutColor(ElementValue);
                    break;

                case Functions.CHECK_IN4:
                    ElementValue = CheckIn4(elementValue, type);
                    ElementColor = InOutElement.SetInColor(ElementValue);
                    break;

                case Functions.CHECK_OUT4:
                    ElementValue = CheckOut4(elementValue, type);
                    ElementColor = InOutElement.SetOutColor(ElementValue);
                    break;

                case Functions.CHECK_IPR_BUTTON:
                    ElementValue = CheckIPR(elementValue, type);
                    ElementColor = IprButtonState.GetColor(ElementValue);
                    break;

                case Functions.CHECK_UDP_BUTTON:
                    ElementValue = CheckUDP(elementValue, type);
                    ElementColor = UdpButtonState.GetColor(ElementValue);
                    break;

                case Functions.CHECK_CONNECTION:
                    ElementValue = elementValue;
                    ElementColor = Connection.GetColor(ElementValue);
                    break;

                case Functions.CHECK_UDP_CASE_STATE:
                    ElementValue = CheckUDP(elementValue, type);
                    ElementColor = UdpCaseState.GetColor(ElementValue);
                    break;

                case Functions.CHECK_MKO:
                    ElementValue = CheckMko(elementValue, type);
                    ElementColor = Mko.GetMkoColor(ElementValue);
                    break;
            }
        }

        //Проверка соответствия ответа типу устройства
        private string CheckForNumber(string parameter, string type)
        {
            // Shows a zero-based number as one-based, so "0" becomes "1". Text that is not an
            // integer makes Convert.ToInt32 throw FormatException. The type is not used.
            return (Convert.ToInt32(parameter) + 1).ToString();
        }
        private string CheckIsFire(string isFire, string type)
        {
            // Each type check uses exact, case-sensitive string Equals, and a null type throws
            // NullReferenceException before anything is compared.
            if (type.Equals("ИПР") || type.Equals("ИПТ") || type.Equals("ИПТСИ") || type.Equals("ИПД") || type.Equals("ИПП") || type.Equals("ИППСИ") || type.Equals("ИПД-Т") || type.Equals("ИПД-И"))
                return isFire;

            else
                return "-";
        }
        private string CheckMko(string state, string type)
        {
            if (type.Equals("МКОС") || type.Equals("МКОВ"))
                return state;

            else
                return "-";
        }
        private string CheckIonisterState(string state, string type)
        {
            if (type.Equals("ИПТСИ") || type.Equals("ИППСИ") || type.Equals("МКС") || type.Equals("ИПД-И"))
                return state;

            else
                return "-";
        }
        private string CheckTemperatures(string state, string type)
        {
            if (type.Equals("ИПТСИ") || type.Equals("ИПТ") || type.Equals("ИПД-Т") || type.Equals("ИПД-И"))
                return state;
            else
                return "-";
        }
        private string CheckIPD(string state, string type)
        {
            if (type.Equals("ИПД") || type.Equals("ИПД-Т") || type.Equals("ИПД-И"))
                return state;
            else
                return "-";
        }
        private string CheckIPR(string state, string type)
        {
            if (type.Equals("ИПР"))
                return state;

            else
                return "-";
        }
        private string CheckUDP(string state, string type)
        {
            if (type.Equals("УДП"))
                return state;

            else
                return "-";
        }

        /// <summary>
        /// МКВ4 passes both CheckIn2 and CheckIn4, while МКВ2, МКВ2Р2 and МКВ2А pass only CheckIn2.
        /// </summary>
        private string CheckIn2(string state, string type)
        {
            if (type.Equals("МКВ2") || type.Equals("МКВ2Р2") || type.Equals("МКВ2А") || type.Equals("МКВ4"))
                return state;

            else
                return "-";
        }
        private string CheckIn4(string state, string type)
        {
            if (type.Equals("МКВ4"))
                return state;

            else
                return "-";
        }
        private string CheckOut2(string state, string type)
        {
            // МКР4 passes both output checks, while МКР2 and МКВ2Р2 pass only CheckOut2.
            if (type.Equals("МКР2") || type.Equals("МКР4") || type.Equals("МКВ2Р2"))
                return state;

            else
                return "-";
        }
        private string CheckOut4(string state, string type)
        {
            if (type.Equals("МКР4"))
                return state;

            else
                return "-";
        }
        private string CheckType(string state, string type)
        {
            return type;
        }
    }


    //Создание элементов для списка
    public static partial class ListOfElementInListViewCreator
    {
        /// <summary>
        /// These static counts are overwritten by every call of the generic CreateList, so they
        /// describe only the latest call.
        /// </summary>
        public static int countInListOfOnMa;
        public static int countInList;
        /// <summary>
        /// Only the devices named in listOfOnMa are output, in that list's order. Each number
        /// indexes both AllMaState.Type and list, so list must be indexed by device number and not
        /// packed. For example, with listOfOnMa [2, 5], list needs at least 6 entries.
        /// </summary>
        public static List<ElementInListView> CreateList<T>(List<T> list, Functions f,List<int> listOfOnMa)
        {
            countInList = list.Count;
            countInListOfOnMa = listOfOnMa.Count;
            var outList = new List<ElementInListView>();
            foreach(var i in listOfOnMa)
            {
                string type = AllMaState.Type[i]._GetType;
                outList.Add(CreateElement(list[i], type, f));
            }
            return outList;
        }
        /// <summary>
        /// Here the device number itself is the value handed to CreateElement.
        /// </summary>
        public static List<ElementInListView> CreateList(List<int> list, Functions f)
        {
            var outList = new List<ElementInListView>();
            foreach (var i in list)
            {
                string type = AllMaState.Type[i]._GetType;
                outList.Add(CreateElement(i, type, f));
            }
            return outList;
        }
        public static List<ElementInListView> CreateList(List<IprButtonState> Iprlist, List<UdpButtonState> Udplist, List<int> listOfOnMa)
        {
            var outList = new List<ElementInListView>();
            foreach (var i in listOfOnMa)
            {
                string type = AllMaState.Type[i]._GetType;
                // Only the exact type "ИПР" reads from Iprlist. Every other type reads from
                // Udplist at the same index with the UDP selector, so both lists must cover every
                // number in listOfOnMa.
                if (type == "ИПР")
                    outList.Add(CreateElement(Iprlist[i], type, Functions.CHECK_IPR_BUTTON));
                else
                    outList.Add(CreateElement(Udplist[i], type, Functions.CHECK_UDP_BUTTON));
            }
            return outList;
        }

    }

    #endregion ElementInListView
    #region ListViewColumnSorter
    //Компарер для сортировки ListView по столбцам
    public class ListViewColumnSorter : IComparer
    {
        /// <summary>
        /// These default to column 0 and SortOrder.None, which makes Compare return 0 until Order
        /// is set.
        /// </summary>
        private int ColumnToSort;
        private SortOrder OrderOfSort;
        private CaseInsensitiveComparer ObjectCompare;

        public ListViewColumnSorter()
        {
            ColumnToSort = 0;
            OrderOfSort = SortOrder.None;
            ObjectCompare = new CaseInsensitiveComparer();
        }

        /// <summary>
        /// Both arguments are cast to ListViewItem, and a row with fewer subitems than ColumnToSort
        /// throws.
        /// </summary>
        public int Compare(object x, object y)
        {
            int compareResult;
            ListViewItem listviewX, listviewY;

            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;
            decimal buffer;
            decimal bufferY;
            // Numbers compare by value only when both cells parse with the current culture. Then
            // "9" sorts before "10", while text comparison would put "10" first. If only one cell
            // parses, both are compared as text.
            if (decimal.TryParse(listviewX.SubItems[ColumnToSort].Text, out buffer) && decimal.TryParse(listviewY.SubItems[ColumnToSort].Text, out bufferY))
            {
                compareResult = decimal.Compare(buffer, bufferY);
            }
            else
            {
                compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);
            }

            // Descending negates the result, and any other order makes every pair equal.
            if (OrderOfSort == SortOrder.Ascending)
            {
                return compareResult;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {
                return (-compareResult);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Setting SortColumn or Order only changes later comparisons; rows are not re-sorted until
        /// the ListView sorts again.
        /// </summary>
        public int SortColumn
        {
            set
            {
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }


        public SortOrder Order
        {
            set
            {
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }

    }
    #endregion ListViewColumnSorter
}
