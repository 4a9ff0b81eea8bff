/*
 * Shows a live two-column table, name and value, of one device's properties, refreshed about once
 * a second. The constructor builds a single OneMa for the device. Form_Shown adds 23 blank rows
 * and starts DoUpdate on a thread-pool thread through Calc. Each pass of DoUpdate picks a Show
 * method by the device's type string. That method calls Add helpers with fixed row indexes. Each
 * helper reads one value from _oneMa, builds a row that falls back to "Не определено" (often in
 * purple), and hands it to AddRow, which writes it on the UI thread. _cts links Form_Shown to
 * Form_FormClosing: cancelling it ends the loop, which then asks the form to close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Threading;
using Newtonsoft.Json;
using KL_second.MA;
using Serilog;

namespace KL_second.View
{
    public partial class PropertyForm : Form
    {
        #region Constructor
        /// <summary>
        /// klAddress, mb and maAddress go straight to the OneMa that every row reader queries.
        /// maAddress is also kept for the 1-based title and the log text.
        /// </summary>
        public PropertyForm(byte klAddress, Modbus.Device.IModbusSerialMaster mb, int maAddress)
        {
            // Both handlers are attached before InitializeComponent, but they only fire later, on
            // showing and on closing.
            Shown += new EventHandler(Form_Shown);
            Closing += Form_FormClosing;
            this.maAddress = maAddress;
            // One OneMa serves every read for the life of the form. Its reads are made on the
            // polling thread, because the Add helpers call it before handing the finished row to
            // AddRow.
            _oneMa = new OneMa(klAddress, mb, maAddress, true);
            InitializeComponent();
        }
        #endregion


        #region Calc
        /// <summary>
        /// Runs DoUpdate on a thread-pool thread so the device reads and the one-second pauses stay
        /// off the UI thread. The token also goes to Task.Run, so a token cancelled before start
        /// would yield a cancelled task without running DoUpdate.
        /// </summary>
        private Task Calc(CancellationToken ct)
        {
            return Task.Run(() => DoUpdate(ct), ct);
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Zero-based device address. It is shown and logged as maAddress + 1, so address 0 appears
        /// as 1.
        /// </summary>
        private int maAddress;
        private OneMa _oneMa;
        /// <summary>
        /// Non-null only while a polling task is running. Form_Shown creates and clears it, and
        /// Form_FormClosing cancels it.
        /// </summary>
        CancellationTokenSource _cts;

        #endregion


        #region Form_Shown
        /// <summary>
        /// async void because it is an event handler. At the await it returns control to the
        /// message loop, so the form stays responsive while polling runs.
        /// </summary>
        private async void Form_Shown(object sender, EventArgs e)
        {
            Text = "Свойства - " + (maAddress + 1);

            // Creates placeholder rows 0 to 22 that AddRow later replaces by index. The highest
            // index any layout writes is 22, in ShowIpdIProperty, so this count is the minimum
            // that layout needs.
            for (int i = 0; i < 23; i++)
            {
                // Each placeholder has only its first column. AddRow relies on this to detect a
                // row that has not yet been filled.
                listView1.Items.Add(new ListViewItem());
            }

            // Keeps a second polling loop from starting while one is already running.
            if (_cts == null)
            {
                // The using block disposes the token source only after the task has finished,
                // since Form_FormClosing may still cancel it while the await is pending.
                using (_cts = new CancellationTokenSource())
                {
                    // The await resumes on the UI thread after the polling task finishes, either
                    // through cancellation or through the logged exception in DoUpdate.
                    await Calc(_cts.Token);
                }
                // Cleared after disposal, so the null-conditional call in Form_FormClosing then
                // does nothing.
                _cts = null;
            }
        }
        #endregion


        #region DoUpdate
        /// <summary>
        /// Polls the device until cancellation. Each pass picks one layout by the exact device type
        /// string and refreshes its rows. Any exception ends the loop and is logged, and the form
        /// stays open with the last shown values.
        /// </summary>
        void DoUpdate(CancellationToken ct)
        {
            // The try wraps the whole loop, so one failed read or UI update ends polling for good
            // instead of skipping a single pass.
            try
            {
                while (true)
                {
                    // Cancellation is checked once, at the top of each pass. A pass in progress,
                    // including its one-second pause, finishes first, so stopping can lag by about
                    // one pass.
                    if (ct.IsCancellationRequested)
                    {
                        // On cancellation the form closes itself on the UI thread, unless its
                        // window is already gone, then the loop exits.
                        if (IsHandleCreated)
                            BeginInvoke((Action)Close);
                        break;
                    }

                    // Each type name is compared by exact ordinal string equality, so "ИПД" does
                    // not match "ИПД-Т" or "ИПД-И", and branch order does not matter. The type
                    // string is read anew for each comparison; if it were null, the first Equals
                    // would throw and the catch would end the loop. When no name matches, the pass
                    // writes nothing and the loop goes straight to the next check.
                    if (_oneMa._ControlType._GetType.Equals("ИПТСИ") == true)
                    {
                        ShowIPTSIProperty(); // ИПТСИ
                    }
                    else if (_oneMa._ControlType._GetType.Equals("ИПТ") == true)
                    {
                        ShowIPTProperty(); // ИПТ
                    }
                    else if (_oneMa._ControlType._GetType.Equals("ИПД") == true)
                    {
                        ShowIPDProperty(); // ИПД/ИПДТ
                    }
                    else if (_oneMa._ControlType._GetType.Equals("ИПП") == true)
                    {
                        ShowIPPProperty(); //  ИПП
                    }
                    else if (_oneMa._ControlType._GetType.Equals("ИППСИ") == true)
                    {
                        ShowIPPSIProperty(); // ИППСИ
                    }
                    else if (_oneMa._ControlType._GetType.Equals("УДП") == true)
                    {
                        ShowUDPProperty(); // УДП
                    }
                    else if (_oneMa._ControlType._GetType.Equals("ИПР") == true)
                    {
                        ShowIPRProperty(); // ИПР
                    }
                    else if (_oneMa._ControlType._GetType.Equals("МКВ2") == true)
                    {
                        ShowMKVProperty(); // МКВ-2
                    }
                    else if (_oneMa._ControlType._GetType.Equals("МКВ4") == true)
                    {
                        ShowMKV4Property(); // МКВ-4
                    }
                    else if (_oneMa._ControlType._GetType.Equals("МКР2") == true)
                    {
                        ShowMKRProperty(); // МКР-2
                    }
                    else if (_oneMa._ControlType._GetType.Equals("МКР4") == true)
                    {
                        ShowMKR4Property(); // МКР-4
                    }
                    else if (_oneMa._ControlType._GetType.Equals("ИПРВ") == true)
                    {
                        ShowIPRVProperty(); // ИПРВ
                    }
                    else if (_oneMa._ControlType._GetType.Equals("МКВ2Р2") == true)
                    {
                        ShowMKV2R2Property(); // МКВ2Р2
                    }
                    else if (_oneMa._ControlType._GetType.Equals("МКВ2А") == true)
                    {
                        ShowMKV2AProperty(); // МКВ2А
                    }
                    else if (_oneMa._ControlType._GetType.Equals("МКОВ") == true)
                    {
                        ShowMKOVProperty(); // МКО-В
                    }
                    else if (_oneMa._ControlType._GetType.Equals("МКОС") == true)
                    {
                        ShowMKOSProperty(); // МКО-С
                    }
                    else if (_oneMa._ControlType._GetType.Equals("МКС") == true)
                    {
                        ShowMKSProperty(); // МКС
                    }
                    else if (_oneMa._ControlType._GetType.Equals("ИПД-Т") == true)
                    {
                        ShowIpdTProperty(); // ИПД-Т
                    }
                    else if (_oneMa._ControlType._GetType.Equals("ИПД-И") == true)
                    {
                        ShowIpdIProperty(); // ИПД-И
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with the 1-based address. DoUpdate then returns normally, Form_Shown
                // disposes the token source, and the table keeps its last values with nothing
                // restarting the poll.
                Common.Logger.MainLogger.Error(ex, $"Опрос свойств МА {maAddress + 1} остановлен");
            }
        }
        #endregion



        #region Вспомогательные методы



        #region CreateRow
        /// <summary>
        /// Builds a row, name then value, that uses the list's default colors.
        /// </summary>
        private ListViewItem CreateRow(string first, string second)
        {
            return new ListViewItem(new string[] { first, second });
        }

        /// <summary>
        /// Same as the two-argument overload, but colors the value cell only.
        /// </summary>
        private ListViewItem CreateRow(string first, string second, Color color)
        {
            var row = new ListViewItem(new string[] { first, second });

            row.SubItems[1].ForeColor = color;
            // Without this, WinForms draws every sub-item with the item's own style, and the
            // ForeColor set above would not show.
            row.UseItemStyleForSubItems = false;

            return row;
        }
        #endregion

        #region Типы свойств

        #region AddType
        /// <summary>
        /// Row 0 in every layout. It shows the same type string DoUpdate used to choose that
        /// layout.
        /// </summary>
        private void AddType(int position)
        {
            var type = _oneMa._ControlType;
            var row = CreateRow("Тип", type._GetType);
            AddRow(row, position);
        }
        #endregion

        #region AddVersion
        private void AddVersion(int position)
        {
            var version = _oneMa.GetVersion();
            // A null version becomes "Не определено"; otherwise the nullable's ToString gives the
            // text.
            var row = CreateRow("Версия ПО", version.HasValue ? version.ToString() : "Не определено");
            AddRow(row, position);
        }
        #endregion

        #region Общие виды свойств

        #region AddIsFire
        private void AddIsFire(int position)
        {
            var isFire = _oneMa.GetFire();
            // true goes to GetColor here and in AddIsWarning; AddIsBlocking passes false.
            var row = CreateRow("Пожар", Common.Fire.ToStr(isFire, "Да", "Нет"), Common.Fire.GetColor(isFire, true));
            AddRow(row, position);
        }
        #endregion

        #region AddIsWarning
        private void AddIsWarning(int position)
        {
            var warning = _oneMa.GetWarningState();
            // The warning table at 10408, read like the fire flags.
            var row = CreateRow("Внимание", Common.Fire.ToStr(warning, "Да", "Нет"), Common.Fire.GetColor(warning, true));
            AddRow(row, position);
        }
        #endregion

        #region AddIsBlocking
        private void AddIsBlocking(int position)
        {
            var isBlocking = _oneMa.GetBlocking();
            // The labels are passed in the opposite order to AddIsFire, "Нет" before "Да", and
            // false rather than true goes to GetColor. So this row maps the flag to text and color
            // the other way round.
            var row = CreateRow("Блокировка", Common.Fire.ToStr(isBlocking, "Нет", "Да"), Common.Fire.GetColor(isBlocking, false));
            AddRow(row, position);
        }
        #endregion



        #endregion


        #region AddIonistersState
        private void AddIonistersState(int position1, int position2)
        {
            // One read feeds two rows. A null result marks both as "Не определено" in purple, the
            // fallback this form uses for state objects it could not read.
            var state = _oneMa.GetIonistersState();
            var rowState = CreateRow("Состояние ионистров", state != null ? state.State : "Не определено",
                state != null ? state.StateColor : Color.Purple);

            var rowCharge = CreateRow("Включение заряда", state != null ? state.Charge : "Не определено",
                state != null ? state.ChargeStateColor : Color.Purple);

            AddRow(rowState, position1);
            AddRow(rowCharge, position2);
        }
        #endregion

        #region AddHeatingElement
        private void AddHeatingElement(int position)
        {
            // A null state gives "Не определено" in purple.
            var heatingElement = _oneMa.GetHeatingElementState();
            var rowHeatingElementState = CreateRow("Состояние НЭ",
                heatingElement != null ? heatingElement.State : "Не определено",
                heatingElement != null ? heatingElement.StateColor : Color.Purple);

            AddRow(rowHeatingElementState, position);
        }
        #endregion

        #region AddVoltage
        private void AddVoltage(int position)
        {
            // The overload without a register argument feeds this row. The next three helpers pass
            // a selector from Common.IonistersRegs, for the upper, middle and lower ionistor.
            var voltage = _oneMa.GetVoltage();
            var row = voltage.HasValue ? CreateRow("Напряжение на ионистрах", voltage.ToString()) :
                                        CreateRow("Напряжение на ионистрах", "Не определено");
            AddRow(row, position);
        }
        #endregion

        #region AddUppVoltage
        private void AddUppVoltage(int position)
        {
            // Same shape as AddMiddleVoltage and AddDownVoltage, differing only in selector and
            // label. Each of the three makes its own read.
            var voltage = _oneMa.GetVoltage(Common.IonistersRegs.UPPVOLTAGE);
            var row = voltage.HasValue ? CreateRow("Напряжение на верхнем ионистре", voltage.ToString()) :
                                        CreateRow("Напряжение на верхнем ионистре", "Не определено");
            AddRow(row, position);
        }
        #endregion

        #region AddMiddleVoltage
        private void AddMiddleVoltage(int position)
        {
            var voltage = _oneMa.GetVoltage(Common.IonistersRegs.MIDDLEVOLTAGE);
            var row = voltage.HasValue ? CreateRow("Напряжение на среднем ионистре", voltage.ToString()) :
                                        CreateRow("Напряжение на среднем ионистре", "Не определено");
            AddRow(row, position);
        }
        #endregion

        #region AddDownVoltage
        private void AddDownVoltage(int position)
        {
            var voltage = _oneMa.GetVoltage(Common.IonistersRegs.DOWNVOLTAGE);
            var row = voltage.HasValue ? CreateRow("Напряжение на нижнем ионистре", voltage.ToString()) :
                                        CreateRow("Напряжение на нижнем ионистре", "Не определено");
            AddRow(row, position);
        }
        #endregion

        #region AddKeys
        private void AddKeys(int position1, int position2)
        {
            // Both isolator rows come from one read. If it returns null, both show in purple as
            // undetermined.
            var key = _oneMa.GetKeys();
            var rowLeft = key != null ? CreateRow("Левый изолятор", key.Left, key.StateLeftColor) : 
                                        CreateRow("Левый изолятор", "Не определено", Color.Purple);

            var rowRight = key != null ? CreateRow("Правый изолятор", key.Right, key.StateRightColor) :
                                        CreateRow("Правый изолятор", "Не определено", Color.Purple);

            AddRow(rowLeft, position1);
            AddRow(rowRight, position2);
        }
        #endregion

        #region AddTemperatures
        private void AddTemperatures(int position)
        {
            // Reads through the Common.Maregs.TEMPERATURES selector; a null value shows as "Не
            // определено".
            var temperatures = _oneMa.GetTemperature(Common.Maregs.TEMPERATURES);
            var row = temperatures.HasValue ? CreateRow("Температура", temperatures.ToString()) :
                                            CreateRow("Температура", "Не определено");
            AddRow(row, position);
        }
        #endregion

        #region AddSmoke
        private void AddSmoke(int position)
        {
            var smoke = _oneMa.GetSmoke();
            var row = smoke.HasValue ? CreateRow("Задымленность", smoke.ToString()) :
                                        CreateRow("Задымленность", "Не определено");
            AddRow(row, position);
        }
        #endregion

        #region AddTokOtveta
        private void AddTokOtveta(int position)
        {
            var tok = _oneMa.GetTokOtveta();
            var row = tok.HasValue ? CreateRow("Ток ответа СБ (мА)", tok.ToString()) :
                                        CreateRow("Ток ответа СБ (мА)", "Не определено");
            AddRow(row, position);
        }
        #endregion


        #region AddSredniyTok
        private void AddSredniyTok(int position)
        {
            var tok = _oneMa.GetSredniyTok();
            var row = tok.HasValue ? CreateRow("Средний ток ответа (мА)", tok.ToString()) :
                                        CreateRow("Средний ток ответа (мА)", "Не определено");
            AddRow(row, position);
        }
        #endregion

        #region AddLoVoltage
        private void AddLoVoltage(int position)
        {
            var voltage = _oneMa.GetLoVoltage();
            var row = voltage.HasValue ? CreateRow("Напряжение питания ЛО", voltage.ToString()) :
                                        CreateRow("Напряжение питания ЛО", "Не определено");
            AddRow(row, position);
        }
        #endregion

        #region AddThresholdTemperatures
        private void AddThresholdTemperatures(int position)
        {
            var temperatureThreshold = _oneMa.GetThresholdTemperature(Common.Maregs.THRESHOLD_TEMPERATURE);
            // Tested with != null rather than HasValue, which compiles whether the reader returns
            // a nullable value or a reference.
            var row = temperatureThreshold != null ? CreateRow("Пороговая температура", temperatureThreshold.ToString()) :
                                            CreateRow("Пороговая температура", "Не определено");
            AddRow(row, position);
        }
        #endregion

        #region AddConnection
        private void AddConnection(int position)
        {
            // Text and color both come from the returned object; null gives the purple fallback.
            var connection = _oneMa.GetConnection();

            var row = connection != null ? CreateRow("Состояние связи", connection.Connect, connection.ConnectColor) :
                                        CreateRow("Состояние связи", "Не определено", Color.Purple);
            AddRow(row, position);
        }
        #endregion

        #region AddInState
        private void AddInState(int position1, int position2)
        {
            // true selects the input side of GetInOutElementState; AddOutState passes false for
            // outputs.
            var state = _oneMa.GetInOutElementState(true);

            var rowIn1 = CreateRow("Состояние входа 1", state != null ? state.State1 : "Не определено",
                state != null ? state.StateColor1 : Color.Purple);
            var rowIn2 = CreateRow("Состояние входа 2", state != null ? state.State2 : "Не определено",
                state != null ? state.StateColor2 : Color.Purple);

            AddRow(rowIn1, position1);
            AddRow(rowIn2, position2);
        }
        #endregion

        #region AddInStateMkv2a
        private void AddInStateMkv2a(int position1, int position2)
        {
            // Uses a reader specific to МКВ2А instead of GetInOutElementState(true); the row
            // labels match AddInState.
            var state = _oneMa.GetInElementStateMkv2a();

            var rowIn1 = CreateRow("Состояние входа 1", state != null ? state.State1 : "Не определено",
                state != null ? state.StateColor1 : Color.Purple);
            var rowIn2 = CreateRow("Состояние входа 2", state != null ? state.State2 : "Не определено",
                state != null ? state.StateColor2 : Color.Purple);

            AddRow(rowIn1, position1);
            AddRow(rowIn2, position2);
        }
        #endregion

        #region AddInState2
        private void AddInState2(int position1, int position2)
        {
            // Makes its own read rather than reusing AddInState's. On a four-input device, rows
            // 5–6 and 7–8 can therefore come from two reads taken moments apart.
            var state = _oneMa.GetInOutElementState(true);

            var rowIn3 = CreateRow("Состояние входа 3", state != null ? state.State3 : "Не определено",
                state != null ? state.StateColor3 : Color.Purple);
            var rowIn4 = CreateRow("Состояние входа 4", state != null ? state.State4 : "Не определено",
                state != null ? state.StateColor4 : Color.Purple);

            AddRow(rowIn3, position1);
            AddRow(rowIn4, position2);
        }
        #endregion

        #region AddInOutStateMkv2r2
        private void AddInOutStateMkv2r2(int position1, int position2, int position3, int position4)
        {
            // For this type, State1 and State2 fill the input rows and State3 and State4 fill the
            // output rows, all from one read.
            var state = _oneMa.GetInOutElementStateMkv2r2();

            var rowIn1 = CreateRow("Состояние входа 1", state != null ? state.State1 : "Не определено",
                state != null ? state.StateColor1 : Color.Purple);
            var rowIn2 = CreateRow("Состояние входа 2", state != null ? state.State2 : "Не определено",
                state != null ? state.StateColor2 : Color.Purple);
            var rowOut1 = CreateRow("Состояние выхода 1", state != null ? state.State3 : "Не определено",
                state != null ? state.StateColor3 : Color.Purple);
            var rowOut2 = CreateRow("Состояние выхода 2", state != null ? state.State4 : "Не определено",
                state != null ? state.StateColor4 : Color.Purple);

            AddRow(rowIn1, position1);
            AddRow(rowIn2, position2);
            AddRow(rowOut1, position3);
            AddRow(rowOut2, position4);
        }
        #endregion

        #region AddOutState
        private void AddOutState(int position1, int position2)
        {
            // false selects outputs. The result is read through the same State1 to State4 fields
            // as the inputs.
            var state = _oneMa.GetInOutElementState(false);

            var rowOut1 = CreateRow("Состояние выхода 1", state != null ? state.State1 : "Не определено",
                state != null ? state.StateColor1 : Color.Purple);
            var rowOut2 = CreateRow("Состояние выхода 2", state != null ? state.State2 : "Не определено",
                state != null ? state.StateColor2 : Color.Purple);

            AddRow(rowOut1, position1);
            AddRow(rowOut2, position2);
        }
        #endregion

        #region AddOutState2
        private void AddOutState2(int position1, int position2)
        {
            // A separate read from AddOutState, so outputs 3–4 may reflect a slightly later moment
            // than outputs 1–2.
            var state = _oneMa.GetInOutElementState(false);

            var rowOut3 = CreateRow("Состояние выхода 3", state != null ? state.State3 : "Не определено",
                state != null ? state.StateColor3 : Color.Purple);
            var rowOut4 = CreateRow("Состояние выхода 4", state != null ? state.State4 : "Не определено",
                state != null ? state.StateColor4 : Color.Purple);

            AddRow(rowOut3, position1);
            AddRow(rowOut4, position2);
        }
        #endregion

        #region AddSensorState
        /// <summary>
        /// field_name lets one sensor reading carry a per-type label, such as "Состояние сенсора"
        /// or "Состояние светодиода".
        /// </summary>
        private void AddSensorState(int position, string field_name)
        {
            var sensor = _oneMa.GetSensorState();
            var state = sensor != null ? sensor.State : "Не определено";
            var stateColor = sensor != null ? sensor.StateColor : Color.Purple;

            var row = CreateRow(field_name, state, stateColor);
            AddRow(row, position);
        }
        #endregion

        #region AddIprButtonState
        private void AddIprButtonState(int position)
        {
            var state = _oneMa.GetIprButtonState();
            var stateText = state != null ? state.State : "Не определено";
            var stateColor = state != null ? state.StateColor : Color.Purple;

            var row = CreateRow("Состояние кнопки", stateText, stateColor);
            AddRow(row, position);
        }
        #endregion



        #region AddMkoStates
        private void AddMkoStates(int position1, int position2, int position3, int position4, int position5)
        {
            // One read supplies all five rows; a null result marks each of them undetermined in
            // purple.
            var states = _oneMa.GetMkoStates();
            var state1 = states != null ? states.PowerState : "Не определено";
            var stateColor1 = states != null ? states.PowerStateColor : Color.Purple;
            var state2 = states != null ? states.OpState : "Не определено";
            var stateColor2 = states != null ? states.OpStateColor : Color.Purple;
            var state3 = states != null ? states.RpState : "Не определено";
            var stateColor3 = states != null ? states.RpStateColor : Color.Purple;
            var state4 = states != null ? states.LoState : "Не определено";
            var stateColor4 = states != null ? states.LoStateColor : Color.Purple;
            var state5 = states != null ? states.LoPowerState : "Не определено";
            var stateColor5 = states != null ? states.LoPowerStateColor : Color.Purple;

            var row1 = CreateRow("Состояние ист питания", state1, stateColor1);
            var row2 = CreateRow("Состояние ОП", state2, stateColor2);
            var row3 = CreateRow("Состояние РП", state3, stateColor3);
            var row4 = CreateRow("Состояние ЛО", state4, stateColor4);
            var row5 = CreateRow("Питание ЛО", state5, stateColor5);

            AddRow(row1, position1);
            AddRow(row2, position2);
            AddRow(row3, position3);
            AddRow(row4, position4);
            AddRow(row5, position5);
        }
        #endregion

        #region AddUdpCaseState
        private void AddUdpCaseState(int position)
        {
            // The case and button rows use separate reader calls, so each makes its own read.
            var state = _oneMa.GetUdpCaseState();
            var stateText = state != null ? state.State : "Не определено";
            var stateColor = state != null ? state.StateColor : Color.Purple;

            var row = CreateRow("Состояние крышки", stateText, stateColor);
            AddRow(row, position);
        }
        #endregion

        #region AddUdpButtonState
        private void AddUdpButtonState(int position)
        {
            var state = _oneMa.GetUdpButtonState();
            var stateText = state != null ? state.State : "Не определено";
            var stateColor = state != null ? state.StateColor : Color.Purple;

            var row = CreateRow("Состояние кнопки", stateText, stateColor);
            AddRow(row, position);
        }
        #endregion

        #region AddRow
        /// <summary>
        /// Writes a row at a fixed index, replacing the shown item only when the value text
        /// differs.
        /// </summary>
        private void AddRow(ListViewItem row, int position)
        {
            // DoUpdate runs on a thread-pool thread, so the row is written on the UI thread.
            if (InvokeRequired)
            {
                // Invoke blocks the polling thread until the UI thread has run the update. This
                // keeps rows written in call order and starts a pass's pause only after its rows
                // are shown. An exception raised on the UI side comes back through Invoke and ends
                // DoUpdate's loop.
                Invoke((Action)(() => AddRow(row, position)));
                return;
            }
            try
            {
                // Only the value column's text is compared, so a color change with the same text
                // does not trigger a replacement. Skipping equal rows avoids rebuilding every item
                // each second.
                if (!listView1.Items[position].SubItems[1].Text.Equals(row.SubItems[1].Text))
                {
                    listView1.Items[position] = row;
                }
            }
            catch
            {
                // Reached on the first write to a placeholder: it has no second sub-item, so
                // SubItems[1] throws and the row is assigned here. For example, AddType(0) lands
                // here on the first pass; on later passes, with the same type text, the comparison
                // finds the texts equal and row 0 is left alone. An index of 23 or more would
                // throw again here and stop polling.
                listView1.Items[position] = row;
            }
        }
        #endregion

        #endregion



        #endregion

        /// <summary>
        /// ИПТСИ layout, writing rows 0 to 19, then pausing one second on the polling thread, which
        /// sets the refresh period.
        /// </summary>
        private void ShowIPTSIProperty()
        {
            AddType(0);
            AddVersion(1);
            AddIsFire(2);
            AddIsWarning(3);
            AddIonistersState(4, 5);
            AddHeatingElement(6);
            AddVoltage(7);
            AddUppVoltage(8);
            AddMiddleVoltage(9);
            AddDownVoltage(10);
            AddKeys(11, 12);
            AddIsBlocking(13);            
            AddTemperatures(14);
            AddThresholdTemperatures(15);
            AddSensorState(16, "Состояние сенсора");
            AddConnection(17);

            AddTokOtveta(18);
            AddSredniyTok(19);

            // Thread.Sleep does not watch the token, so a cancel during the pause is seen only
            // after it ends.
            Thread.Sleep(1000);
        }


        /// <summary>
        /// МКС layout: ionistor, isolator and blocking rows as in ИПТСИ, minus the fire, warning,
        /// temperature and sensor rows, packed into rows 0 to 14.
        /// </summary>
        private void ShowMKSProperty()
        {
            AddType(0);
            AddVersion(1);
            AddIonistersState(2, 3);
            AddHeatingElement(4);
            AddVoltage(5);
            AddUppVoltage(6);
            AddMiddleVoltage(7);
            AddDownVoltage(8);
            AddKeys(9, 10);
            AddIsBlocking(11);
            AddConnection(12);

            AddTokOtveta(13);
            AddSredniyTok(14);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// ИПРВ uses the same rows, at the same indexes, as ShowUDPProperty.
        /// </summary>
        private void ShowIPRVProperty()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddUdpButtonState(5);
            AddUdpCaseState(6);
            AddConnection(7);

            AddTokOtveta(8);
            AddSredniyTok(9);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// The four input and output rows at 5 to 8 push connection to 9 and the two currents to 10
        /// and 11.
        /// </summary>
        private void ShowMKV2R2Property()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddInOutStateMkv2r2(5, 6, 7, 8);
            AddConnection(9);

            AddTokOtveta(10);
            AddSredniyTok(11);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// МКВ2А fills its input rows 5 and 6 through its own reader.
        /// </summary>
        private void ShowMKV2AProperty()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddInStateMkv2a(5, 6);
            AddConnection(7);
            
            AddTokOtveta(8);
            AddSredniyTok(9);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// ИПТ layout, rows 0 to 12: fire, warning, temperature and sensor rows, but no ionistor
        /// rows.
        /// </summary>
        private void ShowIPTProperty()
        {
            AddType(0);
            AddVersion(1);
            AddIsFire(2);
            AddIsWarning(3);
            AddKeys(4, 5);
            AddIsBlocking(6);
            AddTemperatures(7);
            AddThresholdTemperatures(8);
            AddSensorState(9, "Состояние сенсора");
            AddConnection(10);

            AddTokOtveta(11);
            AddSredniyTok(12);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// Row 7 is not written by this layout, so it keeps whatever it held before, at first a
        /// blank placeholder.
        /// </summary>
        private void ShowIPDProperty()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddSensorState(5, "Состояние светодиода");
            AddSmoke(6);
            AddConnection(8);

            AddTokOtveta(9);
            AddSredniyTok(10);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// Only rows 0 to 4 and 8 to 10 are written; rows 5 to 7 are left untouched.
        /// </summary>
        private void ShowIPPProperty()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddConnection(8);


            AddTokOtveta(9);
            AddSredniyTok(10);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// ИППСИ layout: fire and ionistor rows as in ИПТСИ, but no warning, temperature or sensor
        /// rows, in rows 0 to 15.
        /// </summary>
        private void ShowIPPSIProperty()
        {
            AddType(0);
            AddVersion(1);
            AddIsFire(2);
            AddIonistersState(3, 4);
            AddHeatingElement(5);
            AddVoltage(6);
            AddUppVoltage(7);
            AddMiddleVoltage(8);
            AddDownVoltage(9);
            AddKeys(10, 11);
            AddIsBlocking(12);
            AddConnection(13);

            AddTokOtveta(14);
            AddSredniyTok(15);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// УДП layout: button state at 5 and case state at 6, then connection and currents.
        /// </summary>
        private void ShowUDPProperty()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddUdpButtonState(5);
            AddUdpCaseState(6);
            AddConnection(7);

            AddTokOtveta(8);
            AddSredniyTok(9);

            Thread.Sleep(1000);
        }
        
        /// <summary>
        /// ИПР layout: the fire flag at 2 moves the isolators to 3 and 4, and the button state sits
        /// at 6.
        /// </summary>
        private void ShowIPRProperty()
        {
            AddType(0);
            AddVersion(1);
            AddIsFire(2);
            AddKeys(3, 4);
            AddIsBlocking(5);
            AddIprButtonState(6);
            AddConnection(7);

            AddTokOtveta(8);
            AddSredniyTok(9);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// Two-input МКВ layout, rows 0 to 9.
        /// </summary>
        private void ShowMKVProperty()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddInState(5, 6);
            AddConnection(7);

            AddTokOtveta(8);
            AddSredniyTok(9);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// Four-input variant: two separate input reads fill rows 5–6 and 7–8, and connection moves
        /// to 9.
        /// </summary>
        private void ShowMKV4Property()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddInState(5, 6);
            AddInState2(7, 8);
            AddConnection(9);

            AddTokOtveta(10);
            AddSredniyTok(11);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// Two-output МКР layout, with output states at 5 and 6.
        /// </summary>
        private void ShowMKRProperty()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddOutState(5, 6);
            AddConnection(7);

            AddTokOtveta(8);
            AddSredniyTok(9);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// Four-output variant: outputs are read twice per pass, for rows 5–6 and 7–8.
        /// </summary>
        private void ShowMKR4Property()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddOutState(5, 6);
            AddOutState2(7, 8);
            AddConnection(9);

            AddTokOtveta(10);
            AddSredniyTok(11);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// МКО-В and МКО-С share this exact layout: five states at 5 to 9, connection at 10, ЛО
        /// supply voltage at 11.
        /// </summary>
        private void ShowMKOVProperty()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddMkoStates(5, 6, 7, 8, 9);
            AddConnection(10);
            AddLoVoltage(11);

            AddTokOtveta(12);
            AddSredniyTok(13);

            Thread.Sleep(1000);
        }

        private void ShowMKOSProperty()
        {
            AddType(0);
            AddVersion(1);
            AddKeys(2, 3);
            AddIsBlocking(4);
            AddMkoStates(5, 6, 7, 8, 9);
            AddConnection(10);
            AddLoVoltage(11);

            AddTokOtveta(12);
            AddSredniyTok(13);

            Thread.Sleep(1000);
        }

        /// <summary>
        /// ИПД-Т layout: rows 0 to 9 as in ИПТ, then smoke at 11, connection at 13 and the currents
        /// at 14 and 15; rows 10 and 12 are not written.
        /// </summary>
        private void ShowIpdTProperty()
        {
            AddType(0);
            AddVersion(1);
            AddIsFire(2);
            AddIsWarning(3);
            AddKeys(4, 5);
            AddIsBlocking(6);
            AddTemperatures(7);
            AddThresholdTemperatures(8);
            AddSensorState(9, "Состояние сенсора");
            AddSmoke(11);
            AddConnection(13);

            AddTokOtveta(14);
            AddSredniyTok(15);
        }

        /// <summary>
        /// ИПД-И layout, the widest, ending at row 22, the last of the 23 placeholders. Rows 17 and
        /// 19 are not written.
        /// </summary>
        private void ShowIpdIProperty()
        {
            AddType(0);
            AddVersion(1);
            AddIsFire(2);
            AddIsWarning(3);
            AddIonistersState(4, 5);
            AddHeatingElement(6);
            AddVoltage(7);
            AddUppVoltage(8);
            AddMiddleVoltage(9);
            AddDownVoltage(10);
            AddKeys(11, 12);
            AddIsBlocking(13);
            AddTemperatures(14);
            AddThresholdTemperatures(15);
            AddSensorState(16, "Состояние сенсора");
            AddSmoke(18);
            AddConnection(20);

            AddTokOtveta(21);
            AddSredniyTok(22);
        }


        #region Form_FormClosing
        /// <summary>
        /// Handles Closing but never sets its Cancel flag, so closing goes ahead. Polling is
        /// cancelled only when DialogResult is Cancel; the current pass then finishes, and DoUpdate
        /// queues Close. When no loop is running, _cts is null and the call does nothing.
        /// </summary>
        private void Form_FormClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            if(DialogResult == DialogResult.Cancel)
            _cts?.Cancel();
        }
        #endregion
    }
}
