/*
 * Drives a chart with four series slots, each plotting live readings of one controller object
 * picked by the user. AddToGraph either clears a slot that is already in use or rebuilds the pick
 * lists from CurrentController and opens a popup. The choice comes back as a MessageGraphModel
 * through the Messenger to PointRecieved, which uses ButtonNameClicked to choose the slot, stores
 * the object in objects and loads its history into Data to Data4 through initialiseData. A
 * DispatcherTimer then calls OnTimer, which appends the newest reading for each filled slot and
 * recomputes the axis bounds MaxValue and MinValue. loadStashedGraph replays saved selections
 * through the same path, and dispose tears everything down.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Data;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.Core.Properties;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Services;

namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
    /// <summary>
    /// Slot positions 0 to 3 line up across objects, Data to Data4, GraphButtonName1 to 4 and
    /// FirstSelected to FourthSelected, and every method that picks a slot relies on that pairing.
    /// </summary>
    public class GraphSecondViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Ticks on the dispatcher thread. It is created in the constructor but only runs after
        /// StartTimer.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Starts at the default DateTime and moves forward a fixed TimerInterval on every tick,
        /// even when UpdateTimer has changed the real interval.
        /// </summary>
        private DateTime lastDate;
        private DateTime? alignmentDate;
        private bool useAlignmentDate;
        private const int TimerInterval = 5000;
        /// <summary>
        /// Static, so a request is shared by every instance. The next OnTimer tick of any instance
        /// clears its four series and sets the flag back to false.
        /// </summary>
        public static bool resetRequested = false; // If reset is pressed signal for the model to reset.

        // Max min for scale
        private int _maxValue;
        private int _minValue;


        /// <summary>
        /// One entry per slot, holding the object charted there, or null when the slot is empty.
        /// OnTimer skips null entries.
        /// </summary>
        private PointCollection[] objects;
        private string _graphButtonName1, _graphButtonName2, _graphButtonName3, _graphButtonName4;

        public RadObservableCollection<Datum> _data, _data2, _data3, _data4;
        Random random = new Random();
        ObservableCollection<Core.Data.Datum[]> DatumCollection = new ObservableCollection<Core.Data.Datum[]>();
        ObservableCollection<int> MaxMinVal = new ObservableCollection<int>();

        private ObservableCollection<TypeModel> _type = new ObservableCollection<TypeModel>();
        #region CollectionLists

        private ObservableCollection<ProgramItem> _ui = new ObservableCollection<ProgramItem>();
        private ObservableCollection<ProgramItem> _vi = new ObservableCollection<ProgramItem>();
        private ObservableCollection<ProgramItem> _cl = new ObservableCollection<ProgramItem>();
        private ObservableCollection<ProgramItem> _ao = new ObservableCollection<ProgramItem>();
        private ObservableCollection<ProgramItem> _bo = new ObservableCollection<ProgramItem>();
        private ObservableCollection<ProgramItem> _fan = new ObservableCollection<ProgramItem>();


        #endregion

        #region ButtonToggle

        /// <summary>
        /// Slot state: -1 before the first use, 1 while an object is charted and 0 after the slot
        /// has been cleared. AddToGraph treats only 1 as occupied.
        /// </summary>
        private int _firstSelected = -1;
        private int _secondSelected = -1;
        private int _thirdSelected = -1;
        private int _fourthSelected = -1;

        #endregion


        #endregion

        // Setup newly with 4 datasets.
        public GraphSecondViewModel()
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(TimerInterval);
            timer.Tick += OnTimer;

            useAlignmentDate = true;
            Data = new RadObservableCollection<Datum>();
            Data2 = new RadObservableCollection<Datum>();
            Data3 = new RadObservableCollection<Datum>();
            Data4 = new RadObservableCollection<Datum>();
            objects = new PointCollection[4];


            // PointRecieved receives the object the user picks in the popup. ResetMsgRecieved
            // handles reset notifications. dispose unregisters both.
            Messenger.Default.Register<MessageGraphModel>(this, PointRecieved);
            Messenger.Default.Register<NotificationMessage>(this, ResetMsgRecieved);

        }

        #region GetterAndSetter

        /// <summary>
        /// Upper bound of the value axis. OnTimer sets it on every tick that has at least one
        /// plotted point.
        /// </summary>
        public int MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                RaisePropertyChanged("MaxValue");
            }
        }

        /// <summary>
        /// Lower bound of the value axis. OnTimer sets it alongside MaxValue.
        /// </summary>
        public int MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                RaisePropertyChanged("MinValue");
            }
        }
        /// <summary>
        /// Filled by FillType with one entry per object group, each pointing at one of the six pick
        /// lists below. The popup is shown from this collection.
        /// </summary>
        public ObservableCollection<TypeModel> Type
        {
            get { return _type; }
            set
            {
                _type = value;
                RaisePropertyChanged("Type");
            }
        }

        public ObservableCollection<ProgramItem> UI
        {
            get { return _ui; }
            set
            {
                _ui = value;
                RaisePropertyChanged("UI");
            }
        }
        public ObservableCollection<ProgramItem> VI
        {
            get { return _vi; }
            set
            {
                _vi = value;
                RaisePropertyChanged("VI");
            }
        }

        public ObservableCollection<ProgramItem> CL
        {
            get { return _cl; }
            set
            {
                _cl = value;
                RaisePropertyChanged("CL");
            }
        }
        public ObservableCollection<ProgramItem> AO
        {
            get { return _ao; }
            set
            {
                _ao = value;
                RaisePropertyChanged("AO");
            }
        }

        public ObservableCollection<ProgramItem> BO
        {
            get { return _bo; }
            set
            {
                _bo = value;
                RaisePropertyChanged("BO");
            }
        }

        public ObservableCollection<ProgramItem> FAN
        {
            get { return _fan; }
            set
            {
                _fan = value;
                RaisePropertyChanged("FAN");
            }
        }
        public string ButtonNameClicked { get; set; }

        public string GraphButtonName1
        {
            get { return _graphButtonName1; }
            set
            {
                _graphButtonName1 = value;
                RaisePropertyChanged("GraphButtonName1");
            }

        }

        public string GraphButtonName2
        {
            get { return _graphButtonName2; }
            set
            {
                _graphButtonName2 = value;
                RaisePropertyChanged("GraphButtonName2");
            }

        }
        public string GraphButtonName3
        {
            get { return _graphButtonName3; }
            set
            {
                _graphButtonName3 = value;
                RaisePropertyChanged("GraphButtonName3");
            }
        }
        public string GraphButtonName4
        {
            get { return _graphButtonName4; }
            set
            {
                _graphButtonName4 = value;
                RaisePropertyChanged("GraphButtonName4");
            }
        }

        public int FirstSelected
        {
            get { return _firstSelected; }
            set
            {
                _firstSelected = value;
                RaisePropertyChanged("FirstSelected");
            }
        }
        public int SecondSelected
        {
            get { return _secondSelected; }
            set
            {
                _secondSelected = value;
                RaisePropertyChanged("SecondSelected");
            }
        }
        public int ThirdSelected
        {
            get { return _thirdSelected; }
            set
            {
                _thirdSelected = value;
                RaisePropertyChanged("ThirdSelected");
            }
        }
        public int FourthSelected
        {
            get { return _fourthSelected; }
            set
            {
                _fourthSelected = value;
                RaisePropertyChanged("FourthSelected");
            }
        }



        /// <summary>
        /// Notifies only when a different collection instance is assigned. Clearing or adding
        /// points in place raises the collection's own events instead.
        /// </summary>
        public RadObservableCollection<Datum> Data
        {
            get { return _data; }
            set
            {
                if (_data != value)
                {
                    _data = value;
                    RaisePropertyChanged(nameof(Data));
                }
            }
        }


        public RadObservableCollection<Datum> Data2
        {
            get { return _data2; }
            set
            {
                if (_data2 != value)
                {
                    _data2 = value;
                    RaisePropertyChanged(nameof(Data2));
                }
            }
        }

        public RadObservableCollection<Datum> Data3
        {
            get { return _data3; }
            set
            {
                if (_data3 != value)
                {
                    _data3 = value;
                    RaisePropertyChanged(nameof(Data3));
                }
            }
        }

        public RadObservableCollection<Datum> Data4
        {
            get { return _data4; }
            set
            {
                if (_data4 != value)
                {
                    _data4 = value;
                    RaisePropertyChanged(nameof(Data4));
                }
            }
        }
        /// <summary>
        /// Gets or sets the alignment date used to align the charts.
        /// </summary>
        /// <value>The alignment date.</value>
        public DateTime? AlignmentDate
        {
            get
            {
                return this.alignmentDate;
            }
            set
            {
                if (this.alignmentDate != value)
                {
                    this.alignmentDate = value;
                    this.RaisePropertyChanged(nameof(AlignmentDate));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to align the charts by the Alignment date.
        /// </summary>
        /// <value><c>true</c> if to use alignment date; otherwise, <c>false</c>.</value>
        public bool UseAlignmentDate
        {
            get
            {
                return this.useAlignmentDate;
            }
            set
            {
                if (this.useAlignmentDate != value)
                {
                    this.useAlignmentDate = value;
                    this.RaisePropertyChanged(nameof(UseAlignmentDate));
                    // Turning alignment on sets AlignmentDate to the last tick time, and turning
                    // it off sets it to null.
                    this.UpdateAlignmentDate();
                }
            }
        }

        #endregion

        /// <summary>
        /// Unregisters from the Messenger and stops and discards the timer. After this, StartTimer,
        /// StopTimer, UpdateTimer and a reset message would all dereference the null timer or the
        /// null collections, so the instance must not be reused.
        /// </summary>
        public void dispose()
        {
            AO = null;
            BO = null;
            CL = null;
            FAN = null;
            UI = null;
            VI = null;
            objects = null;
            AlignmentDate = null;
            DatumCollection = null;
            _type = null;
            MessengerInstance.Unregister(this);
            Data = null;
            Data2 = null;
            Data3 = null;
            Data4 = null;
            // Stopping before the reference is dropped keeps the timer from ticking into the
            // nulled series.
            timer.Stop();
            timer = null;
            this.Cleanup();
        }


        #region Methods

        public void StartTimer()
        {
            timer.Start();
        }
        public void StopTimer()
        {
            timer.Stop();
        }

        #region AddToGraphButton


        /// <summary>
        /// Returns the part of each slot label before its first colon. For example, a label "UI1:
        /// Supply" gives "UI1", a cleared slot (empty label) gives an empty string, and a label
        /// that has never been set gives null.
        /// </summary>
        public string[] GetCurrentlyCharted
        {
            get
            {
                string[] strings = { GraphButtonName1?.Split(':')[0], GraphButtonName2?.Split(':')[0], GraphButtonName3?.Split(':')[0], GraphButtonName4?.Split(':')[0] };
                return strings;
            }
        }

        /// <summary>
        /// Only the "ResetGraph" notification acts. It swaps in new empty collections rather than
        /// clearing them. Stopping and starting the timer restarts its interval, so the first new
        /// point arrives a full interval later.
        /// </summary>
        private void ResetMsgRecieved(NotificationMessage message)
        {
            if (message.Notification == "ResetGraph")
            {
                timer.Stop();
                Data = new RadObservableCollection<Datum>();
                Data2 = new RadObservableCollection<Datum>();
                Data3 = new RadObservableCollection<Datum>();
                Data4 = new RadObservableCollection<Datum>();
                timer.Start();
            }
        }

        /// <summary>
        /// Must run after the six lists have been replaced. Each TypeModel keeps a reference to the
        /// list it was given, so items added afterwards show up in the popup, but a list replaced
        /// later would not.
        /// </summary>
        private ObservableCollection<TypeModel> FillType()
        {
            Type = new ObservableCollection<TypeModel>()
            {
                new TypeModel() { Name = Resources._2002, Object= UI, Title = Resources._267 },
                new TypeModel() { Name = Resources._2006, Object= VI, Title = Resources._267 },
                new TypeModel() { Name = Resources._2301, Object= CL, Title = Resources._267 },
                new TypeModel() { Name = Resources._3001, Object= AO, Title = Resources._267 },
                new TypeModel() { Name = Resources._3201, Object= BO, Title = Resources._267 },
                new TypeModel() { Name = Resources._3601, Object= FAN, Title = Resources._267 }
            };
            return Type;
        }

        //Show newly created popup for adding object.
        public void AddToGraph(string buttonName)
        {
            // Stored so that PointRecieved, which runs when the popup's selection message arrives,
            // knows which slot to fill.
            ButtonNameClicked = buttonName;
            if (ButtonNameClicked == "ObjectFirst") // if first button clicked and graph already started
            {
                // A second click on an occupied slot empties it and returns without opening the
                // popup. A click on a slot that is not occupied (state -1 or 0) falls through to
                // open the popup.
                if (FirstSelected == 1)
                {
                    GraphButtonName1 = string.Empty;
                    FirstSelected = 0;
                    objects[0] = null;
                    Data = new RadObservableCollection<Datum>();
                    return;
                }
            }

            if (ButtonNameClicked == "ObjectSecond") // if second button clicked and graph already started
            {
                if (SecondSelected == 1)
                {
                    GraphButtonName2 = string.Empty;
                    SecondSelected = 0;
                    objects[1] = null;
                    Data2 = new RadObservableCollection<Datum>();
                    return;
                }

            }

            if (ButtonNameClicked == "ObjectThird") // if third button clicked and graph already started
            {
                if (ThirdSelected == 1)
                {
                    GraphButtonName3 = string.Empty;
                    ThirdSelected = 0;
                    objects[2] = null;
                    Data3 = new RadObservableCollection<Datum>();
                    return;
                }

            }

            if (ButtonNameClicked == "ObjectFourth") // if fourth button clicked and graph already started
            {
                if (FourthSelected == 1)
                {
                    GraphButtonName4 = string.Empty;
                    FourthSelected = 0;
                    objects[3] = null;
                    Data4 = new RadObservableCollection<Datum>();
                    return;
                }

            }


            // Fresh lists on every open, so objects from an earlier controller state are not
            // carried over.
            UI = new ObservableCollection<ProgramItem>();
            VI = new ObservableCollection<ProgramItem>();
            CL = new ObservableCollection<ProgramItem>();
            AO = new ObservableCollection<ProgramItem>();
            BO = new ObservableCollection<ProgramItem>();
            FAN = new ObservableCollection<ProgramItem>();

            FillType();

            foreach (var item in CurrentController.Inputs)
            {
                // Inputs whose names hold "SI", "UI", "DI" or "AI" all go in the UI list; "VI" inputs go
                // in their own list. A name matching none is not offered.
                if (item.Name.Contains("SI"))
                {
                    UI.Add(item);
                }
                else if (item.Name.Contains("UI"))
                {
                    UI.Add(item);
                }
                else if (item.Name.Contains("DI"))
                {
                    UI.Add(item);
                }
                else if (item.Name.Contains("AI"))
                {
                    UI.Add(item);
                }
                else if (item.Name.Contains("VI"))
                {
                    VI.Add(item);
                }

            }
            foreach (var item in CurrentController.ControlLoops)
            {
                CL.Add(item);
            }
            // These checks are independent ifs, not else-ifs, so an output whose name matches more
            // than one pattern is added to each matching list.
            foreach (var item in CurrentController.Outputs)
            {
                if (item.Name.Contains("AO"))
                {
                    AO.Add(item);
                }
                if (item.Name.Contains("BO") || item.Name.Contains("DO"))
                {
                    BO.Add(item);
                }
                if (item.Name.Contains("FAN"))
                {
                    FAN.Add(item);
                }
            }


            // A null button name, as loadStashedGraph passes, only rebuilds the lists and opens no
            // popup.
            if (buttonName == null)
            {
                return;
            }
            PopupViewModel popup = new PopupViewModel();
            popup.ShowAddGraphPopup(Type);
        }

        /// <summary>
        /// Restores saved slot selections. The i-th stash entry goes to the i-th slot, and entries
        /// that are null or the text "null" leave their slot untouched.
        /// </summary>
        public void loadStashedGraph()
        {

            string[] buttonNames = { "ObjectFirst", "ObjectSecond", "ObjectThird", "ObjectFourth" };
            string[] aliasName = StorageProvider.secondGraphStash;
            // Rebuilds UI, VI, CL, AO, BO and FAN without a popup, so the lookups below index the
            // current lists. Nothing is restored when the control-loop list is empty.
            AddToGraph(null);
            if (aliasName != null && CL.Count > 0)
            {
                for (int i = 0; i < aliasName.Length; i++)
                {
                    if (aliasName[i] != null && aliasName[i] != "null")
                    {
                        var text = aliasName[i];
                        // The entry splits into its leading letters and a 1-based number. For
                        // example, "AO3" gives id "AO" and index 3 - 1 = 2, so the item is AO[2].
                        string id = new string(text.TakeWhile(char.IsLetter).ToArray());
                        int index = int.Parse(text.Replace(id, "")) - 1;

                        ProgramItem item;
                        switch (id)
                        {
                            case ("SI"):
                            case ("UI"):
                                item = UI[index];
                                break;
                            case ("VI"):
                                // VI numbers are counted after the inputs in the UI list. For
                                // example, with 8 items in UI, "VI10" gives 9 - 8 = 1, so the item
                                // is VI[1].
                                index -= UI.Count;
                                item = VI[index];
                                break;
                            case ("CL"):
                            case ("LP"):
                                item = CL[index];
                                break;
                            case ("AO"):
                                item = AO[index];
                                break;
                            case ("BO"):
                            case ("DO"):
                                item = BO[index];
                                break;
                            case ("FAN"):
                                item = FAN[index];
                                break;
                            default:
                                item = UI[index];
                                break;
                        }

                        // Builds the same message the popup would send, with the same "name:
                        // subname" label format that GetCurrentlyCharted splits on.
                        var msg = new MessageGraphModel()
                        {
                            PointCollection = item.Point,
                            Name = item.Name + ": " + item.SubName,
                            Title = Resources._267
                        };
                        // PointRecieved reads the slot from ButtonNameClicked, so it has to be set
                        // before each call.
                        this.ButtonNameClicked = buttonNames[i];
                        PointRecieved(msg);
                    }
                }
                // Cleared only when a restore was attempted, so a stash read while CL was empty
                // stays for a later call.
                StorageProvider.secondGraphStash = null; // Reset the stored graph so it is not refreshed next time.

            }
        }

        /// <summary>
        /// This is called after the user has selected the item to add to graph.
        /// This is the initalisation of the data, which is then updated by ontimer.
        /// </summary>
        /// <param name="message"></param>
        internal void PointRecieved(MessageGraphModel message)
        {
            // Messages without a point collection, or whose Title differs from the one this view
            // model sends, are ignored. A ButtonNameClicked that matches no slot also does
            // nothing.
            if (message.PointCollection != null)
            {
                if (message.Title == Resources._267)
                {
                    switch (this.ButtonNameClicked)
                    {
                        case ("ObjectFirst"):
                            {
                                // Marks the slot occupied first, so the next click on this button
                                // clears it instead of opening the popup.
                                FirstSelected = 1;
                                objects[0] = message.PointCollection;
                                GraphButtonName1 = message.Name;
                                initialiseData(0);
                            }
                            break;
                        case ("ObjectSecond"):
                            {
                                SecondSelected = 1;
                                objects[1] = message.PointCollection;
                                GraphButtonName2 = message.Name;
                                initialiseData(1);
                            }
                            break;
                        case ("ObjectThird"):
                            {
                                ThirdSelected = 1;
                                objects[2] = message.PointCollection;
                                GraphButtonName3 = message.Name;
                                initialiseData(2);
                            }
                            break;
                        case ("ObjectFourth"):
                            {
                                FourthSelected = 1;
                                objects[3] = message.PointCollection;
                                GraphButtonName4 = message.Name;
                                initialiseData(3);
                            }
                            break;
                    }


                }

            }
        }

        /// <summary>
        /// Loads the stored history for the object in the given slot and replaces that slot's
        /// series with it, discarding any earlier points.
        /// </summary>
        private void initialiseData(int objIndex)
        {
            Core.Data.Datum[] data = new Core.Data.Datum[0];
            // The runtime class name of the stored object selects which Objects group to query. A
            // name outside the six cases leaves the empty array, so the slot gets an empty series.
            string type = objects[objIndex].GetType().Name;
            switch (type)
            {
                case ("AO"):
                    data = AddGraph(Objects.AO, objects[objIndex].Index);
                    break;
                case ("BO"):
                    data = AddGraph(Objects.BO, objects[objIndex].Index);
                    break;
                case ("CL"):
                    data = AddGraph(Objects.CL, objects[objIndex].Index);
                    break;
                case ("FAN"):
                    data = AddGraph(Objects.FAN, objects[objIndex].Index);
                    break;
                case ("UI"):
                    data = AddGraph(Objects.UI, objects[objIndex].Index);
                    break;
                case ("VI"):
                    data = AddGraph(Objects.VI, objects[objIndex].Index);
                    break;
            }

            // Converts the core data records into the chart model's Datum, copying time and value
            // one for one.
            var newDatums = new Models.Datum[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                newDatums[i] = new Models.Datum
                {
                    time = data[i].Time,
                    value = data[i].Value
                };
            }

            switch (objIndex)
            {
                case 0:
                    Data = new RadObservableCollection<Datum>(newDatums);
                    break;
                case 1:
                    Data2 = new RadObservableCollection<Datum>(newDatums);
                    break;
                case 2:
                    Data3 = new RadObservableCollection<Datum>(newDatums);
                    break;
                case 3:
                    Data4 = new RadObservableCollection<Datum>(newDatums);
                    break;
            }

        }

        /// <summary>
        /// Full stored history for one object, from the live data manager of the current
        /// controller.
        /// </summary>
        private Core.Data.Datum[] AddGraph(Objects type, int index)
        {
            return CurrentController.ContentController.VectorComms.LiveDataManager.getData(type, index);
        }
        /// <summary>
        /// Single newest reading for one object, which OnTimer appends on each tick.
        /// </summary>
        private Core.Data.Datum AddMostRecent(Objects type, int index)
        {
            return CurrentController.ContentController.VectorComms.LiveDataManager.getMostRecent(type, index);
        }



        #endregion

        /// <summary>
        /// Updates the graph interval, this is used in popupviewmodel value changes.
        /// </summary>
        /// <param name="interval"></param>
        public void UpdateTimer(double interval)
        {
            timer.Interval = TimeSpan.FromMilliseconds(interval);
        }

        private void OnTimer(object sender, EventArgs e)
        {
            // Runs before any new points are added, so the cleared series restart with this tick's
            // reading.
            if (resetRequested)
            {
                Data.Clear();
                Data2.Clear();
                Data3.Clear();
                Data4.Clear();
                resetRequested = false;
            }

            lastDate = lastDate.AddMilliseconds(TimerInterval);
            // Writes the field directly, so this tick raises no AlignmentDate change notification.
            alignmentDate = lastDate;

            // Rebuilt on every tick so the bounds reflect only the series as they are now.
            MaxMinVal = new ObservableCollection<int>(); // Reset MaxMin Value

            // Notifications are held while points are added and bounds are computed, then released
            // together at the end of the tick.
            Data.SuspendNotifications();
            Data2.SuspendNotifications();
            Data3.SuspendNotifications();
            Data4.SuspendNotifications();

            for (var i = 0; i < objects.Length; i++)
            {
                if (objects[i] != null)
                {
                    Core.Data.Datum dataPoint = new Core.Data.Datum();
                    // Same type-name mapping as initialiseData. For an unmatched name dataPoint stays a
                    // default Datum, whose year fails the check below, so nothing is plotted.
                    switch (objects[i].GetType().Name)
                    {
                        case ("AO"):
                            dataPoint = AddMostRecent(Objects.AO, objects[i].Index);
                            break;
                        case ("BO"):
                            dataPoint = AddMostRecent(Objects.BO, objects[i].Index);
                            break;
                        case ("CL"):
                            dataPoint = AddMostRecent(Objects.CL, objects[i].Index);
                            break;
                        case ("FAN"):
                            dataPoint = AddMostRecent(Objects.FAN, objects[i].Index);
                            break;
                        case ("UI"):
                            dataPoint = AddMostRecent(Objects.UI, objects[i].Index);
                            break;
                        case ("VI"):
                            dataPoint = AddMostRecent(Objects.VI, objects[i].Index);
                            break;
                    }
                    // Points whose time falls in the year 2000 or earlier are dropped. This
                    // includes the default Datum left when the type name matches no case, whose
                    // year is 1.
                    if (dataPoint.Time.Year > 2000)
                    {
                        switch (i)
                        {
                            case 0:
                                AddGraphPoint(Data, dataPoint);
                                break;
                            case 1:
                                AddGraphPoint(Data2, dataPoint);
                                break;
                            case 2:
                                AddGraphPoint(Data3, dataPoint);
                                break;
                            case 3:
                                AddGraphPoint(Data4, dataPoint);
                                break;
                        }
                    }

                }
            }
            // Each non-empty series adds its maximum and minimum, truncated to int, and the bounds
            // below are taken over all of them.
            AddMaxMin(Data); AddMaxMin(Data2); AddMaxMin(Data3); AddMaxMin(Data4);
            if (MaxMinVal.Count > 0)
            {
                // Adds 10% headroom above the largest value. For example, a maximum of 40 gives
                // (int)(40 + 4) = 44, while a maximum of 3 gives (int)3.3 = 3 and is then raised
                // to the floor of 5.
                MaxValue = (int)(MaxMinVal.Max() + Math.Abs(MaxMinVal.Max() * .1)); // Get the numbers and fude
                if (MaxValue <= 5) { MaxValue = 5; }
                // Takes 10% away from the smallest value. For example, a minimum of 10 gives
                // floor(9) = 9 and a minimum of -20 gives floor(-22) = -22. A minimum of 0,
                // including a value such as 0.4 truncated by AddMaxMin, gives 0 and becomes -5.
                MinValue = (int)(Math.Floor(MaxMinVal.Min() - Math.Abs(MaxMinVal.Min() * .1)));
                if (MinValue == 0) { MinValue = -5; }
            }
            Data.ResumeNotifications();
            Data2.ResumeNotifications();
            Data3.ResumeNotifications();
            Data4.ResumeNotifications();
        }

        private void DownloadCsv()
        {
            StorageProvider.DownloadCsv();
        }

        private void AddGraphPoint(RadObservableCollection<Datum> col, Core.Data.Datum datum)
        {
            // Removes the oldest point only when the series holds exactly 17200 points, so adding
            // one point per tick never takes it past that size.
            if (col.Count == 17200) // Drop the oldest point once the limit is reached.
            {
                col.RemoveAt(0);
            }

            col.Add(new Models.Datum()
            {
                time = datum.Time,
                value = datum.Value
            });
        }

        /// <summary>
        /// Empty series add nothing, so a tick with no plotted points leaves MaxValue and MinValue
        /// unchanged.
        /// </summary>
        private void AddMaxMin(RadObservableCollection<Datum> col)
        {
            if (col.Count > 0)
            {
                // Add minmax
                MaxMinVal.Add((int)col.Max(x => x.value));
                MaxMinVal.Add((int)col.Min(x => x.value));
            }
        }

        private void UpdateAlignmentDate()
        {
            // With alignment off, the chart receives null and is left without an alignment date.
            AlignmentDate = this.useAlignmentDate ? this.lastDate : (DateTime?)null;
        }

        #endregion

        #region Commands
        /// <summary>
        /// Each read returns a new command. The bound button passes its name, such as
        /// "ObjectFirst", which AddToGraph uses to pick the slot.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<string> AddToGraphCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand<string>(AddToGraph);
            }
        }
        #endregion
    }
}
