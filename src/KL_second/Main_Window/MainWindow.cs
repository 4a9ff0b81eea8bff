/*
 * Main window for a serial Modbus link to controllers. It opens a port, scans an address range for
 * controllers in a background task, and for the controller chosen in the list it runs a background
 * loop that reads the controller state, its modules and its event log once a second. Module values
 * land in the static AllMaState and IonisterReader tables, and the UI-thread methods
 * ShowModuleTable and ShowKlState read them back. Choosing another controller, reconnecting or
 * closing the form cancels the running loop through its token. The module context menu sends
 * commands to the row under the cursor, using the current _kl, _mb and _menuMaAddress at click
 * time.
 */
using Common;
using ControlLines;
using IO;
using KL_second.MA;
using KL_second.View;
using MA;
using Modbus.Device;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Common.Functions;
using static KL_second.ListOfElementInListViewCreator;

namespace KL_second.Main_Window
{
    public partial class MainWindow : Form
    {
        #region Private fields

        private SerialPort _serialPort;
        /// <summary>
        /// Null until a port opens, and reset to null by Connect before each new open. Background
        /// tasks get a local copy, so a later reconnect does not swap the master under a running
        /// search or poll.
        /// </summary>
        internal IModbusSerialMaster _mb;
        /// <summary>
        /// Controller selected in klListBox, or null when none is selected. The reset, command and
        /// menu handlers read its _address.
        /// </summary>
        internal ControlLine _kl;
        /// <summary>
        /// Replaced for every search. The Stop button cancels it.
        /// </summary>
        private CancellationTokenSource _searchCts;
        /// <summary>
        /// Replaced on every selection change, after the previous one has been cancelled, so only
        /// the newest loop keeps its token live.
        /// </summary>
        private CancellationTokenSource _pollCts;
        /// <summary>
        /// Stays null when the message descriptions could not be loaded; DoUpdate then skips the
        /// event log.
        /// </summary>
        private Dictionary<int, MessagesFile> _messages;
        private readonly MaCommands _maCommands = new MaCommands();
        private readonly ListViewColumnSorter _sorter = new ListViewColumnSorter();
        /// <summary>
        /// Module addresses shown by the last ShowModuleTable call. ChangeAddressForm receives this
        /// list.
        /// </summary>
        private List<int> _listOfOnMa = new List<int>();
        /// <summary>
        /// Module address of the row the context menu was opened on. Set by PrepareModuleMenu and
        /// read by every menu handler.
        /// </summary>
        private int _menuMaAddress;
        /// <summary>
        /// Created in CreateModuleMenu rather than by the designer; PrepareModuleMenu sets the
        /// check marks on the two diode items.
        /// </summary>
        private ToolStripMenuItem redDiodMenuItem;
        internal ToolStripMenuItem yellowDiodMenuItem;
        internal ToolStripTextBox releTextBox;

        #endregion

        #region Таблица МА
        /// <summary>
        /// Columns of the module table: the header and the cells of every present module.
        /// </summary>
        private static readonly (string Header, Func<List<int>, List<ElementInListView>> Cells)[] ModuleColumns =
        {
            ("№", on => CreateList(on, CHECK_FOR_NUMBER)),
            ("Тип", on => CreateList(on, CHECK_TYPE)),
            ("Версия ПО", on => CreateList(AllMaState.VersionPo, CHECK_FOR_ALL, on)),
            ("Пожар", on => CreateList(AllMaState.Isfire, CHECK_IS_FIRE, on)),
            ("Внимание", on => CreateList(AllMaState.IsWarning, CHECK_WARNING, on)),
            ("Блокировка", on => CreateList(AllMaState.Blocking, CHECK_BLOCKING, on)),
            ("Левый изолятор", on => CreateList(AllMaState.LeftKeys, CHECK_KEY, on)),
            ("Правый изолятор", on => CreateList(AllMaState.RightKeys, CHECK_KEY, on)),
            ("Температура", on => CreateList(AllMaState.Temperatures, CHECK_TEMPERATURES, on)),
            ("Пороговая температура", on => CreateList(AllMaState.ThresholdTemperatures, CHECK_TEMPERATURES, on)),
            ("Сенсор", on => CreateList(AllMaState.SensorState, CHECK_SENSOR, on)),
            ("Задымленность", on => CreateList(AllMaState.Smoke, CHECK_IPD, on)),
            ("Ионисторы", on => CreateList(IonisterReader._State, CHECK_IONISTER_STATE, on)),
            ("Заряд", on => CreateList(IonisterReader._State, CHECK_IONISTER_CHARGE, on)),
            ("Напряжение", on => CreateList(IonisterReader._Voltage, CHECK_VOLTAGE, on)),
            ("Напряжение верхний", on => CreateList(IonisterReader._UppVoltage, CHECK_VOLTAGE, on)),
            ("Напряжение средний", on => CreateList(IonisterReader._MiddleVoltage, CHECK_VOLTAGE, on)),
            ("Напряжение нижний", on => CreateList(IonisterReader._DownVoltage, CHECK_VOLTAGE, on)),
            ("НЭ", on => CreateList(AllMaState.Elements, CHECK_HEATING_ELEMENT, on)),
            ("Вход 1", on => CreateList(AllMaState.InState1, CHECK_IN2, on)),
            ("Вход 2", on => CreateList(AllMaState.InState2, CHECK_IN2, on)),
            ("Вход 3", on => CreateList(AllMaState.InState3, CHECK_IN4, on)),
            ("Вход 4", on => CreateList(AllMaState.InState4, CHECK_IN4, on)),
            ("Выход 1", on => CreateList(AllMaState.OutState1, CHECK_OUT2, on)),
            ("Выход 2", on => CreateList(AllMaState.OutState2, CHECK_OUT2, on)),
            ("Выход 3", on => CreateList(AllMaState.OutState3, CHECK_OUT4, on)),
            ("Выход 4", on => CreateList(AllMaState.OutState4, CHECK_OUT4, on)),
            ("Кнопка", on => CreateList(AllMaState.IprButtonStateMa, AllMaState.UdpButtonStateMa, on)),
            ("Крышка", on => CreateList(AllMaState.UdpCaseStateMa, CHECK_UDP_CASE_STATE, on)),
            ("Подключение", on => CreateList(AllMaState.Connection, CHECK_FOR_ALL, on)),
            ("Связь", on => CreateList(AllMaState.Connection2, CHECK_CONNECTION, on)),
            ("Питание", on => CreateList(AllMaState.PowerState, CHECK_MKO, on)),
            ("ОП", on => CreateList(AllMaState.OpState, CHECK_MKO, on)),
            ("РП", on => CreateList(AllMaState.RpState, CHECK_MKO, on)),
            ("ЛО", on => CreateList(AllMaState.LoState, CHECK_MKO, on)),
            ("Питание ЛО", on => CreateList(AllMaState.LoPowerState, CHECK_MKO, on)),
            ("Напряжение ЛО", on => CreateList(AllMaState.LoVoltage, CHECK_MKO, on)),
            ("Ток ответа", on => CreateList(AllMaState.TokOtveta, CHECK_FOR_ALL, on)),
            ("Средний ток", on => CreateList(AllMaState.SrednyTok, CHECK_FOR_ALL, on)),
        };

        /// <summary>
        /// ShowEvents fills the first two columns with the local date and time of display, and each
        /// log message fills the rest in order, starting at "КЛ".
        /// </summary>
        private static readonly string[] EventColumns = { "Дата", "Время", "КЛ", "Вход", "АУ", "Код", "Резерв", "Описание" };
        #endregion

        #region Constructor
        public MainWindow()
        {
            InitializeComponent();
            // Columns are added in ModuleColumns order. ShowModuleTable writes cell i into column
            // i, and the sorter sorts by this same index, so the two orders must stay equal.
            foreach (var column in ModuleColumns)
                moduleTable.Columns.Add(column.Header, 90);
            foreach (var header in EventColumns)
                eventList.Columns.Add(header, header == "Описание" ? 300 : 80);
            // Runs after InitializeComponent because the items go into moduleMenu, which is
            // created there.
            CreateModuleMenu();

            // The event descriptions are read once; without them the log is not polled.
            try
            {
                _messages = MessagesFile.CreateMessages();
            }
            catch (Exception ex)
            {
                // The window still opens; _messages stays null and the log columns stay empty.
                statusLabel.Text = "Журнал событий отключен: " + ex.Message;
            }
        }
        #endregion

        #region Порт
        private void MainWindow_Load(object sender, EventArgs e)
        {
            try
            {
                var port = Port.ReadConfig();
                // A null result means no saved port, so the user picks one with the Port button.
                if (port != null)
                    Connect(port);
            }
            catch (Exception ex)
            {
                statusLabel.Text = "Config.json: " + ex.Message;
            }
        }

        private void PortButton_Click(object sender, EventArgs e)
        {
            var window = new SelectionWindow("Выбор порта", new Size(340, 290));
            window.AddItems(CommonFunctions.GetPorts());
            if (window.ShowDialog(this) == DialogResult.OK)
                Connect(window.GetSelectedItems<Port>().First());
        }

        /// <summary>
        /// Closes the port opened before, then opens the chosen one.
        /// </summary>
        private void Connect(Port port)
        {
            // Drops the controllers found over the old port and cancels the poll of the chosen one
            // before the port is closed.
            ClearControllers();
            _serialPort?.Close();
            _serialPort = null;
            // If opening fails below, both stay null, so Search reports that the port is not open.
            _mb = null;
            portLabel.Text = "Порт не открыт";
            try
            {
                _serialPort = CommonFunctions.OpenPort(port);
                _mb = CommonFunctions.CreateModbusMaster(_serialPort);
                portLabel.Text = "Порт: " + port.Name;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Ошибка открытия порта");
            }
        }
        #endregion

        #region Поиск КЛ
        private async void SearchButton_Click(object sender, EventArgs e)
        {
            if (_mb == null)
            {
                statusLabel.Text = "Порт не открыт";
                return;
            }
            // Results of an earlier search are removed, and any poll is stopped, before a new scan
            // starts.
            ClearControllers();
            _searchCts = new CancellationTokenSource();
            var token = _searchCts.Token;
            // Local copy for the task, for the same reason as in DoUpdate's callers.
            var mb = _mb;
            // The up-down controls are limited to 1..247, so the casts to byte keep the values.
            byte from = (byte)fromUpDown.Value, to = (byte)toUpDown.Value;
            searchButton.Enabled = false;
            stopButton.Enabled = true;
            statusLabel.Text = "Поиск КЛ...";

            // The scan runs off the UI thread. The await resumes on the UI thread, where the list,
            // buttons and status are updated.
            var kls = await Task.Run(() => CommonFunctions.FindAllKL(mb, from, to, token));

            klListBox.Items.AddRange(kls.ToArray());
            searchButton.Enabled = true;
            stopButton.Enabled = false;
            // The token tells a stopped search from a finished one, so the status shows either
            // "stopped" or the count found.
            statusLabel.Text = token.IsCancellationRequested ? "Поиск остановлен" : "Найдено КЛ: " + kls.Count;
        }

        private void StopButton_Click(object sender, EventArgs e)
        {
            // Cancels only the search. Before the first search the source is null and nothing
            // happens.
            _searchCts?.Cancel();
        }

        /// <summary>
        /// Empties the controller list and drops the chosen one with its polling; Mono raises no
        /// SelectedIndexChanged on Clear.
        /// </summary>
        private void ClearControllers()
        {
            klListBox.Items.Clear();
            // The handler is called directly, so _kl becomes null, the poll is cancelled and the
            // buttons are disabled. Where the event is also raised, both calls end in the same
            // state.
            KlListBox_SelectedIndexChanged(klListBox, EventArgs.Empty);
        }
        #endregion

        #region Опрос КЛ
        private void KlListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The old loop stops at its next token check; a pass it has already started still
            // completes.
            _pollCts?.Cancel();
            _kl = klListBox.SelectedItem as ControlLine;
            // The three controller buttons are usable only while a controller is selected.
            resetKlButton.Enabled = resetLsButton.Enabled = klCommandButton.Enabled = _kl != null;
            if (_kl == null)
                return;
            _pollCts = new CancellationTokenSource();
            // Locals keep the controller and master this loop started with, even if the fields
            // change later.
            var kl = _kl;
            var mb = _mb;
            var token = _pollCts.Token;
            // The task is not awaited. DoUpdate catches its own exceptions pass by pass.
            Task.Run(() => DoUpdate(kl, mb, token));
        }

        private void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            _pollCts?.Cancel();
            _searchCts?.Cancel();
        }

        /// <summary>
        /// Polls the chosen controller once a second until the token is cancelled. The reads run
        /// here; the results are shown on the UI thread, which this loop waits for.
        /// </summary>
        private void DoUpdate(ControlLine kl, IModbusSerialMaster mb, CancellationToken ct)
        {
            // The count of events not yet read, kept between passes as EventLog.Command expects.
            long countOfEvents = 0;
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    // Fills the controller's fields and reports whether it answered. Module and
                    // log reads run only when it did.
                    bool answered = kl.KLGetState(kl._address, mb);
                    var modules = Error.NOERR;
                    var log = new LogMessage();
                    if (answered)
                    {
                        // Reads AllMaState.Type251, which ShowKlState shows in its last row.
                        AllMaState.MAGetType251(kl._address, mb);
                        modules = ReadModules(kl._address, mb);
                        if (_messages != null)
                            log = new EventLog(kl._address, mb, _messages).Command(ref countOfEvents);
                    }
                    // Invoke blocks this thread until ShowPass finishes. The next pass rewrites
                    // the static AllMaState tables that ShowModuleTable reads, so one pass's
                    // display never meets the next pass's reads. After cancellation nothing is
                    // shown.
                    if (!ct.IsCancellationRequested)
                        Invoke((Action)(() => ShowPass(kl, answered, modules, log)));
                }
                catch (Exception ex)
                {
                    // One failed pass only updates the status text, and the loop keeps going.
                    // BeginInvoke does not wait for the UI.
                    if (!ct.IsCancellationRequested)
                        BeginInvoke((Action)(() => statusLabel.Text = ex.Message));
                }
                // The pause also follows failed passes. Cancellation is noticed after the current
                // pass and this sleep.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// All the reads the module table shows; the first error, or NOERR when all succeeded.
        /// </summary>
        internal static Error ReadModules(byte address, IModbusSerialMaster mb)
        {
            // Every read in this array runs, even after an earlier one fails, because all elements
            // are evaluated before the check.
            Error[] errors =
            {
                AllMaState.MaGetType(address, mb), AllMaState.MaGetVersion(address, mb),
                AllMaState.MAGetIsFire(address, mb), AllMaState.MAGetIsWarning(address, mb),
                AllMaState.MAGetTemperature(address, mb), AllMaState.MaGetThresholdTemperatures(address, mb),
                AllMaState.MAGetKeys(address, mb), AllMaState.MaGetSensorState(address, mb),
                AllMaState.MaGetSmoke(address, mb), AllMaState.MaGetHeatingElementState(address, mb),
                AllMaState.MaGetBlocking(address, mb), AllMaState.MaGetConnection(address, mb),
                AllMaState.MaGetYaConnection(address, mb), AllMaState.MaGetInState(address, mb),
                AllMaState.MaGetOutState(address, mb)
            };
            // SetInOutStateDiffTypes needs the types and the in/out lists read above.
            var error = errors.FirstOrDefault(err => err != Error.NOERR);
            // When the first group fails, the second group and SetInOutStateDiffTypes are skipped.
            if (error != Error.NOERR)
                return error;
            AllMaState.SetInOutStateDiffTypes(address, mb);
            errors = new[]
            {
                AllMaState.MAGetMkoStates(address, mb), AllMaState.MaGetIprButtonState(address, mb),
                AllMaState.MaGetUdpButtonState(address, mb), AllMaState.MaGetUdpCaseState(address, mb),
                AllMaState.MaGetLoVoltage(address, mb), AllMaState.MaGetTokOtveta(address, mb),
                AllMaState.MaGetSredniyTok(address, mb), IonisterReader.IOGetState(address, mb),
                IonisterReader.IOGetVoltage(address, mb),
                IonisterReader.IoGetVoltage(address, mb, IonistersRegs.UPPVOLTAGE),
                IonisterReader.IoGetVoltage(address, mb, IonistersRegs.MIDDLEVOLTAGE),
                IonisterReader.IoGetVoltage(address, mb, IonistersRegs.DOWNVOLTAGE)
            };
            // The first failure in array order is returned. For example, if IOGetState and the
            // middle-voltage read both fail, IOGetState's error is returned.
            return errors.FirstOrDefault(err => err != Error.NOERR);
        }

        private static string ErrorText(Error error)
        {
            // Any error other than TIMEOUTERR is shown as a generic Modbus error.
            return error == Error.TIMEOUTERR ? "Время ожидания истекло" : "Ошибка Modbus";
        }

        private void ShowPass(ControlLine kl, bool answered, Error modules, LogMessage log)
        {
            // With no answer, the controller state, table and log keep what the last good pass
            // showed.
            if (!answered)
            {
                statusLabel.Text = kl + " не отвечает";
                return;
            }
            // Controller fields come from KLGetState, so they are shown even when module reads
            // failed.
            ShowKlState(kl);
            var errors = new List<string>();
            // The table is redrawn only after a fully successful module read, so a failed pass
            // leaves the last complete table in place.
            if (modules == Error.NOERR)
                ShowModuleTable();
            else
                errors.Add("МА: " + ErrorText(modules));
            // Events are shown whenever messages came back, and a log error other than "0" is also
            // listed.
            if (log.Messages != null)
            {
                ShowEvents(log);
                if (log.error != "0")
                    errors.Add("Журнал: " + log.error);
            }
            // Shows either the pass time, or the errors joined by "; ", such as "МА: Время
            // ожидания истекло".
            statusLabel.Text = errors.Count == 0
                ? kl + ": опрос " + CommonFunctions.GetCurrentTime()
                : kl + ": " + string.Join("; ", errors);
        }
        #endregion

        #region Состояние КЛ
        /// <summary>
        /// Same "Да"/"Нет" wording that CreateElement uses for bool values.
        /// </summary>
        private static string YesNo(bool value) => Fire.ToStr(value, "Да", "Нет");

        private void ShowKlState(ControlLine kl)
        {
            string[,] rows =
            {
                { "Тип блока", kl._type.ToString() },
                { "Версия ПО", kl._versionPO.ToString() },
                { "Всего МА", kl._allMA.ToString() },
                { "Число заряженных МА", kl._countOfMA.ToString() },
                { "Признак ключа слева", YesNo(kl._leftKey) },
                { "Признак ключа справа", YesNo(kl._rightKey) },
                { "Линия слева обрыв нагрузки", YesNo(kl._leftO) },
                { "Линия справа обрыв нагрузки", YesNo(kl._rightO) },
                { "Число пороговых событий <> 0", YesNo(kl._isFire) },
                { "Число пусков <> 0", YesNo(kl._isActivated) },
                { "Блокировка", YesNo(kl._isLocked) },
                { "256 адресное кольцо", YesNo(kl._is256address) },
                { "Неисправность семафоров КЛ", YesNo(kl._semaforErr) },
                { "Неисправность в ОС узла контроля", YesNo(kl._osErrType1) },
                { "Переполнение семафоров ПРД", YesNo(kl._osErrType2) },
                { "Ошибка верхней границы времени паузы в интерфейсе", YesNo(kl._osErrType3) },
                { "Переполнение буфера ПРД", YesNo(kl._osErrType4) },
                { "Ошибка очереди сообщений", YesNo(kl._osErrType5) },
                { "Неисправность питания основного", YesNo(kl._mainPowerErr) },
                { "Неисправность питания резервного", YesNo(kl._reservePowerErr) },
                { "Выходная линия короткое замыкание слева", YesNo(kl._leftKZ) },
                { "Выходная линия короткое замыкание справа", YesNo(kl._rightKZ) },
                { "Короткое замыкание ЛС", YesNo(kl.LsShortCircuit) },
                { "Обрыв ЛС", YesNo(kl._openLS) },
                { "Переполнение буфера ЛС", YesNo(kl._LSBufferOverflow) },
                { "Вскрытие корпуса", YesNo(kl._openCase) },
                { "Ошибки четности ЛС", kl._parity.ToString() },
                { "Помехи в линии", kl._noize.ToString() },
                { "Ошибки границ данных", kl._dataDlid.ToString() },
                { "Ошибки границ стоп-бита", kl._sbDlid.ToString() },
                { "Таймауты LRC", kl._timeOut.ToString() },
                { "Переполнения буфера", kl._overflowErr.ToString() },
                { "Большой ток", kl.BigCurrent.ToString() },
                { "Малый ток", kl._iSmall.ToString() },
                { "Ошибки CRC", kl.CrcErrors.ToString() },
                { "Ошибки кадрирования", kl.FramingErrors.ToString() },
                { "Ошибки шумов", kl.NoiseErrors.ToString() },
                { "Переполнение", kl.OverrunErrors.ToString() },
                { "Ошибки MODBUS", kl._MODBUS.ToString() },
                { "Напряжение 24 В", kl.Voltage24.ToString() },
                { "Ток 24 В", kl.Current24.ToString() },
                { "Напряжение 13 В", kl.Voltage13.ToString() },
                { "Ток 13 В", kl.Current13.ToString() },
                { "Запросы", kl._req.ToString() },
                { "Запросы MODBUS", kl._reqModBus.ToString() },
                { "Сопротивление ЛС", kl._resistance_ls.ToString() },
                { "Максимум заряженных МА", kl._max_charged_ma.ToString() },
                { "Версия загрузчика КЛ", kl._kl_loader_version.ToString() },
                { "Тип 251 регистра (ФЦКП МКВ2 А / МКВ2 Р2)", "0x" + AllMaState.Type251.ToString("X2") },
            };
            // BeginUpdate and EndUpdate keep the list from repainting once per row.
            klStateList.BeginUpdate();
            for (int i = 0; i < rows.GetLength(0); i++)
            {
                // The first call adds every row. Later calls only replace the value column, so the
                // row labels and their order must stay the same between calls.
                if (i < klStateList.Items.Count)
                    klStateList.Items[i].SubItems[1].Text = rows[i, 1];
                else
                    klStateList.Items.Add(new ListViewItem(new[] { rows[i, 0], rows[i, 1] }));
            }
            klStateList.EndUpdate();
        }
        #endregion

        #region Таблица МА и журнал
        /// <summary>
        /// Shows the last successful reads: one row per module whose type is known, each cell in
        /// its own colour, kept in the chosen sort order. While the same modules are present the
        /// rows are updated in place, so the scroll position holds.
        /// </summary>
        internal void ShowModuleTable()
        {
            // Module slots 0..249 whose type text is not "---" count as present. For example,
            // known types at 3 and 7 give [3, 7].
            var listOfOnMa = Enumerable.Range(0, 250).Where(i => AllMaState.Type[i]._GetType != "---").ToList();
            // Each column returns one element per address in listOfOnMa order, so columns[c][r]
            // belongs to module listOfOnMa[r].
            var columns = ModuleColumns.Select(column => column.Cells(listOfOnMa)).ToList();
            // Rows are keyed by the module address stored in Tag, so lookups ignore the current
            // sort order.
            var rows = moduleTable.Items.Cast<ListViewItem>().ToDictionary(item => (int)item.Tag);
            // True only for the same set of addresses. Table rows {3, 7} with [3, 7] keep their
            // rows; a newly present module 9 forces a rebuild.
            bool sameModules = rows.Count == listOfOnMa.Count && listOfOnMa.All(rows.ContainsKey);
            moduleTable.BeginUpdate();
            if (!sameModules)
            {
                moduleTable.Items.Clear();
                rows.Clear();
                foreach (var maAddress in listOfOnMa)
                {
                    // With UseItemStyleForSubItems off, each cell's ForeColor is drawn instead of
                    // the row style.
                    var item = new ListViewItem(Enumerable.Repeat("", columns.Count).ToArray()) { Tag = maAddress, UseItemStyleForSubItems = false };
                    rows[maAddress] = moduleTable.Items.Add(item);
                }
            }
            for (int row = 0; row < listOfOnMa.Count; row++)
            {
                for (int column = 0; column < columns.Count; column++)
                {
                    // row indexes listOfOnMa, not the ListView, so cells go to the right module
                    // even after sorting has moved the rows.
                    rows[listOfOnMa[row]].SubItems[column].Text = columns[column][row].ElementValue;
                    rows[listOfOnMa[row]].SubItems[column].ForeColor = columns[column][row].ElementColor;
                }
            }
            // Re-sorts the updated texts only after a header has been clicked, because the sorter
            // is assigned on the first click.
            if (moduleTable.ListViewItemSorter != null)
                moduleTable.Sort();
            moduleTable.EndUpdate();
            // Saved for ChangeAddressForm.
            _listOfOnMa = listOfOnMa;
        }

        internal void ModuleTable_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A second click on an ascending column flips it to descending. Any other click sorts
            // ascending: column 2 goes asc, desc, asc on three clicks.
            if (e.Column == _sorter.SortColumn && _sorter.Order == SortOrder.Ascending)
                _sorter.Order = SortOrder.Descending;
            else
            {
                _sorter.SortColumn = e.Column;
                _sorter.Order = SortOrder.Ascending;
            }
            moduleTable.ListViewItemSorter = _sorter;
            moduleTable.Sort();
        }

        private void ShowEvents(LogMessage log)
        {
            // Events are appended to the list and never removed here.
            for (int i = 0; i < log.Messages.Count; i++)
            {
                var row = new ListViewItem(new[] { CommonFunctions.GetCurrentDate(), CommonFunctions.GetCurrentTime() }
                    .Concat(log.Messages[i]).ToArray());
                // colors is read at the same index as Messages.
                row.BackColor = log.colors[i];
                eventList.Items.Add(row);
            }
        }
        #endregion

        #region Команды КЛ
        private void ResetKlButton_Click(object sender, EventArgs e)
        {
            // Reached only while _kl is set, because the button is disabled otherwise.
            ReportIfNotSent(_maCommands.ResetKl(_kl._address, _mb));
        }

        private void ResetLsButton_Click(object sender, EventArgs e)
        {
            ReportIfNotSent(_maCommands.ResetLs(_kl._address, _mb));
        }

        /// <summary>
        /// A command whose write failed is told to the user.
        /// </summary>
        private void ReportIfNotSent(bool sent)
        {
            if (!sent)
                MessageBox.Show(this, "Нет связи с КЛ", "Команда не выполнена");
        }

        private void KlCommandButton_Click(object sender, EventArgs e)
        {
            // Modal: the window waits until the command form is closed.
            new SendCommandForm(_kl._address, _mb).ShowDialog(this);
        }
        #endregion

        #region Меню МА
        private ToolStripMenuItem OnOffItem(string text, Func<byte, IModbusSerialMaster, int, bool, bool> command)
        {
            return new ToolStripMenuItem(text, null,
                new ToolStripMenuItem("Вкл", null, (s, e) => ReportIfNotSent(command(_kl._address, _mb, _menuMaAddress, true))),
                new ToolStripMenuItem("Выкл", null, (s, e) => ReportIfNotSent(command(_kl._address, _mb, _menuMaAddress, false))));
        }

        private ToolStripMenuItem LoItem(string text, Func<byte, IModbusSerialMaster, int, bool> command)
        {
            // Same click-time reads as OnOffItem, with a single action and no on/off argument.
            return new ToolStripMenuItem(text, null, (s, e) => ReportIfNotSent(command(_kl._address, _mb, _menuMaAddress)));
        }

        private void CreateModuleMenu()
        {
            redDiodMenuItem = new ToolStripMenuItem("Красный светодиод", null, RedDiodMenuItem_Click);
            yellowDiodMenuItem = new ToolStripMenuItem("Жёлтый светодиод", null, YellowDiodMenuItem_Click);
            // The relay code is typed here and sent by "Отправить код".
            releTextBox = new ToolStripTextBox { Text = "0" };
            moduleMenu.Items.AddRange(new ToolStripItem[]
            {
                new ToolStripMenuItem("Свойства", null, PropertiesMenuItem_Click),
                new ToolStripMenuItem("Изменить адрес", null, ChangeAddressMenuItem_Click),
                new ToolStripSeparator(),
                redDiodMenuItem,
                yellowDiodMenuItem,
                OnOffItem("ИО", _maCommands.ChangeIoCommand),
                OnOffItem("НЭ", _maCommands.ChangeNeCommand),
                OnOffItem("Тест", _maCommands.ChangeTestCommand),
                OnOffItem("Левый изолятор", _maCommands.ChangeLeftCommand),
                OnOffItem("Правый изолятор", _maCommands.ChangeRightCommand),
                LoItem("ЛО 1", _maCommands.ChangeLo1Command),
                LoItem("ЛО 2", _maCommands.ChangeLo2Command),
                LoItem("ЛО 3", _maCommands.ChangeLo3Command),
                LoItem("ЛО 4", _maCommands.ChangeLo4Command),
                LoItem("ЛО 5", _maCommands.ChangeLo5Command),
                new ToolStripMenuItem("Реле", null, releTextBox,
                    new ToolStripMenuItem("Отправить код", null, ReleMenuItem_Click))
            });
        }

        /// <summary>
        /// The menu opens only on a module row while a controller is chosen.
        /// </summary>
        private void ModuleMenu_Opening(object sender, CancelEventArgs e)
        {
            // The cursor's screen position is converted to table coordinates to find the row under
            // the mouse.
            var item = moduleTable.GetItemAt(moduleTable.PointToClient(Cursor.Position).X,
                moduleTable.PointToClient(Cursor.Position).Y);
            if (_kl == null || item == null)
            {
                // No menu appears off the rows or while no controller is chosen.
                e.Cancel = true;
                return;
            }
            // Tag holds the module address that ShowModuleTable stored.
            PrepareModuleMenu((int)item.Tag);
        }

        internal void PrepareModuleMenu(int maAddress)
        {
            _menuMaAddress = maAddress;
            var diods = _maCommands.GetDiodsState(maAddress);
            // Check marks show the diode state that _maCommands reports for this module.
            redDiodMenuItem.Checked = diods.RedDiod;
            yellowDiodMenuItem.Checked = diods.YellowDiod;
        }

        private void PropertiesMenuItem_Click(object sender, EventArgs e)
        {
            // Mono raises Closing before ShowDialog sets DialogResult to Cancel; set beforehand, the
            // form's own Closing handler sees Cancel and stops its polling.
            new PropertyForm(_kl._address, _mb, _menuMaAddress) { DialogResult = DialogResult.Cancel }.ShowDialog(this);
        }

        private void ChangeAddressMenuItem_Click(object sender, EventArgs e)
        {
            // Gets the shown addresses and this window along with the module to change.
            new ChangeAddressForm(_kl._address, _mb, _menuMaAddress, _maCommands, _listOfOnMa, this).ShowDialog(this);
        }

        internal void RedDiodMenuItem_Click(object sender, EventArgs e)
        {
            // Sends the opposite of the shown state: a checked red diode is switched off. The mark
            // is refreshed when the menu next opens.
            ReportIfNotSent(_maCommands.ChangeDiodCommand(_kl._address, _mb, _menuMaAddress, Color.Red, !redDiodMenuItem.Checked));
        }

        internal void YellowDiodMenuItem_Click(object sender, EventArgs e)
        {
            ReportIfNotSent(_maCommands.ChangeDiodCommand(_kl._address, _mb, _menuMaAddress, Color.Yellow, !yellowDiodMenuItem.Checked));
        }

        internal void ReleMenuItem_Click(object sender, EventArgs e)
        {
            // TryParse to byte accepts only 0..255, so "256" or "abc" gets the message and nothing
            // is sent.
            if (!byte.TryParse(releTextBox.Text, out byte code))
            {
                MessageBox.Show(this, "Код реле - число от 0 до 255", "Реле");
                return;
            }
            ReportIfNotSent(_maCommands.ChangeRele(_kl._address, _mb, _menuMaAddress, code));
        }
        #endregion
    }
}
