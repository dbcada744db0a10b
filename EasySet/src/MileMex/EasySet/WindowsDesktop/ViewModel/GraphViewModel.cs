/*
 * Keeps four chart series supplied with live controller readings, one series per slot.
 * AddToGraphCommand either clears a filled slot or rebuilds the category lists and opens a popup.
 * The chosen point comes back as a MessageGraphModel through the Messenger into PointRecieved,
 * which stores it in objects, names the slot and loads the point's history with initialiseData.
 * ButtonNameClicked is shared state: it must name the target slot before PointRecieved runs. Once
 * StartTimer is called, each OnTimer tick appends the newest reading for every filled slot and
 * recomputes the axis bounds MaxValue and MinValue.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using MileMex.EasySet.WindowsDesktop.Models;
using MileMex.EasySet.WindowsDesktop.Services;
using System.Windows.Threading;
using System.Linq;
using System.Windows;
using MileMex.EasySet.Core.Hardware;

namespace MileMex.EasySet.WindowsDesktop.ViewModel
{
    public class GraphViewModel : ViewModelBase
    {
        /// <summary>
        /// Raises OnTimer on the dispatcher thread. The constructor creates it with period
        /// TimerInterval but does not start it; UpdateTimer can change the period later.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Starts at the default DateTime and is moved forward by the fixed TimerInterval on every
        /// tick, whatever the timer's actual period is.
        /// </summary>
        private DateTime lastDate;
        /// <summary>
        /// Backing field for AlignmentDate. OnTimer writes it directly, so that write raises no
        /// change notification; only the property setter does.
        /// </summary>
        private DateTime? alignmentDate;
        private bool useAlignmentDate;
        /// <summary>
        /// Default tick period in milliseconds, and the step that OnTimer adds to lastDate.
        /// </summary>
        private const int TimerInterval = 5000;
        /// <summary>
        /// Static, so one flag is shared by every instance. The next tick of any instance that sees
        /// it clears all four series and resets it to false.
        /// </summary>
        public static bool resetRequested = false;

        int _maxValue;
        int _minValue;
        string _graphButtonName1;
        string _graphButtonName2;
        string _graphButtonName3;
        string _graphButtonName4;
        /// <summary>
        /// Series for slots 0 to 3 in order: _data, _data2, _data3, _data4. Each matches the same
        /// index in objects.
        /// </summary>
        public RadObservableCollection<Datum> _data;
        public RadObservableCollection<Datum> _data2;
        public RadObservableCollection<Datum> _data3;
        public RadObservableCollection<Datum> _data4;
        private Random random = new Random();

        /// <summary>
        /// One point per chart slot, or null for an empty slot; OnTimer skips null entries. The
        /// runtime type name of each entry selects the Objects value used to fetch data.
        /// </summary>
        private MileMex.EasySet.Core.Hardware.PointCollection[] objects = new MileMex.EasySet.Core.Hardware.PointCollection[4];

        private ObservableCollection<Core.Data.Datum[]> DatumCollection = new ObservableCollection<Core.Data.Datum[]>();
        /// <summary>
        /// Rebuilt on every tick; it holds two entries, the max then the min, for each non-empty
        /// series.
        /// </summary>
        private ObservableCollection<int> MaxMinVal = new ObservableCollection<int>();
        /// <summary>
        /// Six TypeModel entries built by FillType, each pointing at one of the category lists
        /// below.
        /// </summary>
        private ObservableCollection<TypeModel> _type = new ObservableCollection<TypeModel>();
        /// <summary>
        /// Category lists of controller points, recreated on each AddToGraph call that does not
        /// clear a slot.
        /// </summary>
        private ObservableCollection<ProgramItem> _ui = new ObservableCollection<ProgramItem>();
        private ObservableCollection<ProgramItem> _vi = new ObservableCollection<ProgramItem>();
        private ObservableCollection<ProgramItem> _cl = new ObservableCollection<ProgramItem>();
        private ObservableCollection<ProgramItem> _ao = new ObservableCollection<ProgramItem>();
        private ObservableCollection<ProgramItem> _bo = new ObservableCollection<ProgramItem>();
        private ObservableCollection<ProgramItem> _fan = new ObservableCollection<ProgramItem>();

        /// <summary>
        /// Slot state flags: -1 before first use, 1 once PointRecieved fills the slot, 0 after
        /// AddToGraph clears it. A click clears the slot only when the flag is 1.
        /// </summary>
        private int _firstSelected = -1;
        private int _secondSelected = -1;
        private int _thirdSelected = -1;
        private int _fourthSelected = -1;

        /// <summary>
        ///     Initializes a new instance of the GraphViewModel class.
        /// </summary>
        public GraphViewModel()
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(TimerInterval);
            timer.Tick += OnTimer;
            useAlignmentDate = true;
            Data = new RadObservableCollection<Datum>();
            Data2 = new RadObservableCollection<Datum>();
            Data3 = new RadObservableCollection<Datum>();
            Data4 = new RadObservableCollection<Datum>();
            // PointRecieved acts only on messages carrying the expected Title, and
            // ResetMsgRecieved only on the "ResetGraph" notification.
            Messenger.Default.Register<MessageGraphModel>(this, PointRecieved);
            Messenger.Default.Register<NotificationMessage>(this, ResetMsgRecieved);


        }

        public DateTime? AlignmentDate
        {
            get { return this.alignmentDate; }
            set
            {
                if (this.alignmentDate != value)
                {
                    this.alignmentDate = value;
                    this.RaisePropertyChanged("AlignmentDate");
                }
            }
        }
        /// <summary>
        /// Changing this calls UpdateAlignmentDate, so AlignmentDate becomes the current lastDate
        /// when true or null when false.
        /// </summary>
        public bool UseAlignmentDate
        {
            get { return this.useAlignmentDate; }
            set
            {
                if (this.useAlignmentDate != value)
                {
                    this.useAlignmentDate = value;
                    this.RaisePropertyChanged("UseAlignmentDate");
                    this.UpdateAlignmentDate();
                }
            }
        }
        
        /// <summary>
        /// Rewritten by OnTimer on every tick that has data. The setter raises a notification even
        /// when the value is unchanged.
        /// </summary>
        public int MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; RaisePropertyChanged(nameof(MaxValue)); }
        }
        public int MinValue
        {
            get { return _minValue; }
            set { _minValue = value; RaisePropertyChanged(nameof(MinValue)); }
        }
        public ObservableCollection<TypeModel> Type
        {
            get { return _type;  }
            set { _type = value; RaisePropertyChanged(nameof(Type)); }
        }
        public ObservableCollection<ProgramItem> UI
        {
            get { return _ui; }
            set { _ui = value; RaisePropertyChanged(nameof(UI)); }
        }
        public ObservableCollection<ProgramItem> VI
        {
            get { return _vi; }
            set { _vi = value; RaisePropertyChanged(nameof(VI)); }
        }
        public ObservableCollection<ProgramItem> CL
        {
            get { return _cl; }
            set { _cl = value; RaisePropertyChanged(nameof(CL)); }
        }
        public ObservableCollection<ProgramItem> AO
        {
            get { return _ao; }
            set { _ao = value; RaisePropertyChanged(nameof(AO)); }
        }
        public ObservableCollection<ProgramItem> BO
        {
            get { return _bo; }
            set { _bo = value; RaisePropertyChanged(nameof(BO)); }
        }
        public ObservableCollection<ProgramItem> FAN
        {
            get { return _fan; }
            set { _fan = value; RaisePropertyChanged(nameof(FAN)); }
        }
        /// <summary>
        /// Plain property with no notification. It holds the slot name ("ObjectFirst" to
        /// "ObjectFourth") that PointRecieved and AddToGraph switch on.
        /// </summary>
        public string ButtonNameClicked { get; set; }
        public string GraphButtonName1
        {
            get { return _graphButtonName1; }
            set { _graphButtonName1 = value; RaisePropertyChanged(nameof(GraphButtonName1)); }
        }
        public string GraphButtonName2
        {
            get { return _graphButtonName2; }
            set { _graphButtonName2 = value; RaisePropertyChanged(nameof(GraphButtonName2)); }
        }
        public string GraphButtonName3
        {
            get { return _graphButtonName3; }
            set { _graphButtonName3 = value; RaisePropertyChanged(nameof(GraphButtonName3)); }
        }
        public string GraphButtonName4
        {
            get { return _graphButtonName4; }
            set { _graphButtonName4 = value; RaisePropertyChanged(nameof(GraphButtonName4)); }
        }
        public int FirstSelected
        {
            get { return _firstSelected; }
            set { _firstSelected = value; RaisePropertyChanged(nameof(FirstSelected)); }
        }
        public int SecondSelected
        {
            get { return _secondSelected; }
            set { _secondSelected = value; RaisePropertyChanged(nameof(SecondSelected)); }
        }
        public int ThirdSelected
        {
            get { return _thirdSelected; }
            set { _thirdSelected = value; RaisePropertyChanged(nameof(ThirdSelected)); }
        }
        public int FourthSelected
        {
            get { return _fourthSelected; }
            set { _fourthSelected = value; RaisePropertyChanged(nameof(FourthSelected)); }
        }
        /// <summary>
        /// The chart rebinds only when a new collection is assigned; the notification is skipped
        /// when the same reference is set again. Adding to the existing collection is handled by
        /// its own notifications.
        /// </summary>
        public RadObservableCollection<Datum> Data
        {
            get
            {
                return this._data;
            }

            set
            {
                if (this._data != value)
                {
                    this._data = value;
                    this.RaisePropertyChanged("Data");
                }
            }
        }
        public RadObservableCollection<Datum> Data2
        {
            get
            {
                return this._data2;
            }

            set
            {
                if (this._data2 != value)
                {
                    this._data2 = value;
                    this.RaisePropertyChanged("Data2");
                }
            }
        }
        public RadObservableCollection<Datum> Data3
        {
            get
            {
                return this._data3;
            }

            set
            {
                if (this._data3 != value)
                {
                    this._data3 = value;
                    this.RaisePropertyChanged("Data3");
                }
            }
        }
        public RadObservableCollection<Datum> Data4
        {
            get
            {
                return this._data4;
            }

            set
            {
                if (this._data4 != value)
                {
                    this._data4 = value;
                    this.RaisePropertyChanged("Data4");
                }
            }
        }

        /// <summary>
        /// Once this has run the instance cannot be reused: timer is null, so StartTimer, StopTimer
        /// and UpdateTimer would throw NullReferenceException. It unregisters from the messenger
        /// before the series are nulled, so no further messages reach the handlers.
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
            timer.Stop();
            timer = null;
            Cleanup();
        }
        /// <summary>
        /// Live updates begin only when this is called; the constructor leaves the timer stopped.
        /// </summary>
        public void StartTimer()
        {
            timer.Start();
        }
        public void StopTimer()
        {
            timer.Stop();
        }

        /// <summary>
        /// Returns four entries in slot order, each being the text before the first colon of that
        /// slot's button name. For example, "AO2: Valve" gives "AO2". A null name gives null, and a
        /// cleared slot (empty string) gives "".
        /// </summary>
        public string[] GetCurrentlyCharted
        {
            get
            {
                string[] arrayOfSubstrings = { GraphButtonName1?.Split(':')[0], GraphButtonName2?.Split(':')[0], GraphButtonName3?.Split(':')[0], GraphButtonName4?.Split(':')[0] };
                return arrayOfSubstrings;
            }
        }

        /// <summary>
        /// Swaps in four new empty series while keeping the points in objects, so the following
        /// ticks start refilling the same slots from scratch. It restarts the timer even if it was
        /// stopped before the message arrived.
        /// </summary>
        private void ResetMsgRecieved(NotificationMessage message)
        {

            // When reset is required on the live graph, this will be called
            if(message.Notification == "ResetGraph")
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
        /// Must run after the category lists are recreated, because each TypeModel captures the
        /// list reference that is current when it is built.
        /// </summary>
        private ObservableCollection<TypeModel> FillType()
        {
            Type = new ObservableCollection<TypeModel>
            {
                new TypeModel {Name = Core.Properties.Resources._2002, Object = UI, Title = Core.Properties.Resources._266},
                new TypeModel{Name = Core.Properties.Resources._2006, Object = VI, Title = Core.Properties.Resources._266},
                new TypeModel{Name = Core.Properties.Resources._2301, Object = CL, Title = Core.Properties.Resources._266},
                new TypeModel{Name = Core.Properties.Resources._3001, Object = AO, Title = Core.Properties.Resources._266},
                new TypeModel{Name = Core.Properties.Resources._3201, Object = BO, Title = Core.Properties.Resources._266},
                new TypeModel{Name = Core.Properties.Resources._3601, Object = FAN, Title = Core.Properties.Resources._266}
        };
            return Type;
        }

        /// <summary>
        /// Has two roles. Clicking a filled slot clears it and returns early. Any other call
        /// refreshes the category lists from CurrentController, and when buttonName is not null it
        /// opens the popup for choosing a point. loadStashedGraph passes null to refresh the lists
        /// without a popup.
        /// </summary>
        public void AddToGraph(string buttonName)
        {
            // Allows clearing of graphs by clicking them in the button list
            ButtonNameClicked = buttonName;
            // For example, "ObjectFirst" with FirstSelected == 1 empties slot 0. With
            // FirstSelected at -1 or 0 it falls through to the refresh and popup, so a point can
            // be chosen.
            if (ButtonNameClicked == "ObjectFirst" && FirstSelected == 1)
            {
                GraphButtonName1 = string.Empty;
                FirstSelected = 0;
                objects[0] = null;
                Data = new RadObservableCollection<Datum>();
                return;
            } 
            else if (ButtonNameClicked == "ObjectSecond" && SecondSelected == 1)
            {
                GraphButtonName2 = string.Empty;
                SecondSelected = 0;
                objects[1] = null;
                Data2 = new RadObservableCollection<Datum>();
                return;
            }
            else if(ButtonNameClicked == "ObjectThird" && ThirdSelected == 1)
            {
                GraphButtonName3 = string.Empty;
                ThirdSelected = 0;
                objects[2] = null;
                Data3 = new RadObservableCollection<Datum>();
                return;
            } 
            else if (ButtonNameClicked == "ObjectFourth" && FourthSelected == 1)
            {
                GraphButtonName4 = string.Empty;
                FourthSelected = 0;
                objects[3] = null;
                Data4 = new RadObservableCollection<Datum>();
                return;
            }


            // Update all inputs, outputs and command loops
            UI = new ObservableCollection<ProgramItem>();
            VI = new ObservableCollection<ProgramItem>();
            CL = new ObservableCollection<ProgramItem>();
            AO = new ObservableCollection<ProgramItem>();
            BO = new ObservableCollection<ProgramItem>();
            FAN = new ObservableCollection<ProgramItem>();

            // Fill the Type box with new items
            FillType();

            // Inputs are sorted by substrings of their name; a name containing none of SI, UI, DI,
            // AI or VI is left out. SI, DI and AI inputs share the UI list.
            foreach (ProgramItem Item in CurrentController.Inputs)
            {
                // The tests run in order and the first match wins. A name containing both "UI" and
                // "VI" therefore lands in UI only.
                if (Item.Name.Contains("SI"))
                {
                    //  Fill Universal Input Observable Collection
                    UI.Add(Item);
                }
                else if(Item.Name.Contains("UI"))
                {
                    UI.Add(Item);
                }
                else if (Item.Name.Contains("DI"))
                {
                    UI.Add(Item);
                }
                else if (Item.Name.Contains("AI"))
                {
                    UI.Add(Item);
                }
                else if (Item.Name.Contains("VI"))
                {
                    // Fill Visual Input Observable Collection
                    VI.Add(Item);
                }
            }
            // Control loops are copied without any name filter.
            foreach (ProgramItem Item in CurrentController.ControlLoops)
            {
                CL.Add(Item);
            }

            // Fill the Analogue and Binary outputs from the controller
            foreach (ProgramItem Item in CurrentController.Outputs)
            {
                // Fill Analogue Output Observable Collection
                if (Item.Name.Contains("AO"))
                {
                    AO.Add(Item);
                }
                // Fill Binary Output Observable Collection
                if (Item.Name.Contains("BO") || Item.Name.Contains("DO"))
                {
                    BO.Add(Item);
                }
                // Fill Fan Output Observable Collection
                if (Item.Name.Contains("FAN"))
                {
                    FAN.Add(Item);
                }
            }


            // The popup receives the Type list, whose entries reference the lists just filled.
            if (buttonName != null)
            {
                PopupViewModel pop = new PopupViewModel();
                //Open popup window - pass type and currently selected item
                pop.ShowAddGraphPopup(Type);
            }

            

        }

        /// <summary>
        /// Restores up to four points from StorageProvider.firstGraphStash, putting entry i into
        /// slot i through the same PointRecieved path the popup uses. It does nothing unless a
        /// stash exists and the controller has at least one control loop. The stash is cleared
        /// after a restore so it is applied once.
        /// </summary>
        public void loadStashedGraph()
        {            
            string[] buttonNames = { "ObjectFirst", "ObjectSecond", "ObjectThird", "ObjectFourth" };
            string[] aliasName = StorageProvider.firstGraphStash;
            AddToGraph(null);

            if(aliasName != null && CL.Count > 0 )
            {
                // Add each point to the graph with the buttonNames array above (1-4 on graph respectively)
                for(int i = 0; i < aliasName.Length; i++)
                {
                    // Both a real null and the literal text "null" mark an empty slot.
                    if (aliasName[i] != null && aliasName[i] != "null")
                    {
                        string item = aliasName[i];
                        // Splits an alias into its leading letters and a 1-based number, then
                        // converts the number to 0-based. For example, "AO3" gives prefix "AO" and
                        // index 2, which selects AO[2]. Anything after the letters that is not an
                        // integer makes int.Parse throw FormatException.
                        string prefix = new string(item.TakeWhile(char.IsLetter).ToArray());
                        int number = int.Parse(item.Replace(prefix, "")) - 1;

                        ProgramItem itemInGraph;

                        switch (prefix)
                        {
                            case "SI":
                                itemInGraph = UI[number];
                                break;
                            case "UI":
                                itemInGraph = UI[number];
                                break;
                            case "VI":
                                // VI numbering continues after the UI entries. With 8 items in UI,
                                // "VI10" gives 9 - 8 = 1, which selects VI[1].
                                number = number - UI.Count;
                                itemInGraph = VI[number];
                                break;
                            case "CL":
                            case "LP":
                                itemInGraph = CL[number];
                                break;
                            case "AO":
                                itemInGraph = AO[number];
                                break;
                            case "BO":
                            case "DO":
                                itemInGraph = BO[number];
                                break;
                            case "FAN":
                                itemInGraph = FAN[number];
                                break;
                            // Any other prefix, such as "DI" or "AI", indexes the UI list, which
                            // is where AddToGraph puts those inputs.
                            default:
                                itemInGraph = UI[number];
                                break;
                        }
 

                        // Built the way the popup would build it. Title must equal the resource
                        // that PointRecieved checks, and the "Name: SubName" format is what
                        // GetCurrentlyCharted splits on the colon.
                        var model = new MessageGraphModel()
                        {
                            PointCollection = itemInGraph.Point,
                            Name = itemInGraph.Name + ": " + itemInGraph.SubName,
                            Title = Core.Properties.Resources._266
                        };
                        

                        // Must be set before PointRecieved, because that method chooses the slot
                        // from ButtonNameClicked.
                        ButtonNameClicked = buttonNames[i];
                        PointRecieved(model);

                    }
                }
                StorageProvider.firstGraphStash = null;

            }
        }

        /// <summary>
        /// Ignores messages with a null PointCollection or a different Title, and does nothing if
        /// ButtonNameClicked is not one of the four slot names. Otherwise it marks the slot, stores
        /// the point, shows its name and replaces the slot's series with the point's history.
        /// </summary>
        internal void PointRecieved(MessageGraphModel message)
        {
            // Checks to see if the name is from Graph Options and sets up graph
            if (message.PointCollection != null && message.Title == Core.Properties.Resources._266)
            {

                switch (ButtonNameClicked)
                {
                    case "ObjectFirst":
                        FirstSelected = 1;
                        objects[0] = message.PointCollection;
                        GraphButtonName1 = message.Name;
                        initialiseData(0);
                        break;
                    case "ObjectSecond":
                        SecondSelected = 1;
                        objects[1] = message.PointCollection;
                        GraphButtonName2 = message.Name;
                        initialiseData(1);
                        break;
                    case "ObjectThird":
                        ThirdSelected = 1;
                        objects[2] = message.PointCollection;
                        GraphButtonName3 = message.Name;
                        initialiseData(2);
                        break;
                    case "ObjectFourth":
                        FourthSelected = 1;
                        objects[3] = message.PointCollection;
                        GraphButtonName4 = message.Name;
                        initialiseData(3);
                        break;
                }
            }
        }



        private void initialiseData(int objIndex)
        {
            // Stays empty when the runtime type name matches no case below, so the slot's series
            // is then replaced by an empty one.
            Core.Data.Datum[] dataGraph = new Core.Data.Datum[0];

            // The runtime type name of the stored PointCollection picks the Objects value; the
            // point's Index is passed through unchanged.
            switch(objects[objIndex].GetType().Name)
            {
                case "AO":
                    dataGraph = AddGraph(Objects.AO, objects[objIndex].Index);
                    break;
                case "BO":
                    dataGraph = AddGraph(Objects.BO, objects[objIndex].Index);
                    break;
                case "CL":
                    dataGraph = AddGraph(Objects.CL, objects[objIndex].Index);
                    break;
                case "FAN":
                    dataGraph = AddGraph(Objects.FAN, objects[objIndex].Index);
                    break;
                case "UI":
                    dataGraph = AddGraph(Objects.UI, objects[objIndex].Index);
                    break;
                case "VI":
                    dataGraph = AddGraph(Objects.VI, objects[objIndex].Index);
                    break;
            }


            // Copies each Core.Data.Datum into the local Datum type that the chart series hold.
            Datum[] newDatums = new Datum[dataGraph.Length];
            for (int i = 0; i < dataGraph.Length; i++)
            {
                newDatums[i] = new Datum { time = dataGraph[i].Time, value = dataGraph[i].Value };
            }

            // Assigned through the properties so the change notification makes the chart rebind to
            // the loaded history.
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Gets the full stored history for one point from the live data manager.
        /// </summary>
        private Core.Data.Datum[] AddGraph(Objects type, int index)
        {
            return CurrentController.ContentController.VectorComms.LiveDataManager.getData(type, index);
        }

        /// <summary>
        /// Gets only the latest reading for one point; OnTimer calls it once per filled slot on
        /// each tick.
        /// </summary>
        private Core.Data.Datum AddMostRecent(Objects type, int index)
        {
            return CurrentController.ContentController.VectorComms.LiveDataManager.getMostRecent(type, index);
        }

        /// <summary>
        /// Changes only the tick period; OnTimer still advances lastDate by TimerInterval per tick.
        /// </summary>
        public void UpdateTimer(double interval)
        {
            timer.Interval = TimeSpan.FromMilliseconds(interval);
        }

        /// <summary>
        /// Each tick first honours resetRequested. It then advances lastDate, appends the latest
        /// reading for every filled slot and recomputes the shared axis bounds from all four
        /// series. Notifications stay suspended while this runs.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            if (resetRequested)
            {
                Data.Clear();
                Data2.Clear();
                Data3.Clear();
                Data4.Clear();
                resetRequested = false;
            }

            lastDate = lastDate.AddMilliseconds(TimerInterval);
            this.alignmentDate = lastDate;

            // A fresh list each tick, so the bounds reflect only the data held right now.
            MaxMinVal = new ObservableCollection<int>();

            // Batches this tick's changes; the matching ResumeNotifications calls come at the end
            // of the method.
            Data.SuspendNotifications();
            Data2.SuspendNotifications();
            Data3.SuspendNotifications();
            Data4.SuspendNotifications();
            
            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i] != null)
                {
                    // A default Datum has year 1, so a slot whose type name matches no case below
                    // fails the year check and adds nothing.
                    Core.Data.Datum dataPoint = new Core.Data.Datum();

                    switch (objects[i].GetType().Name)
                    {
                        case "AO":
                            dataPoint = AddMostRecent(Objects.AO, objects[i].Index);
                            break;
                        case "BO":
                            dataPoint = AddMostRecent(Objects.BO, objects[i].Index);
                            break;
                        case "CL":
                            dataPoint = AddMostRecent(Objects.CL, objects[i].Index);
                            break;
                        case "FAN":
                            dataPoint = AddMostRecent(Objects.FAN, objects[i].Index);
                            break;
                        case "UI":
                            dataPoint = AddMostRecent(Objects.UI, objects[i].Index);
                            break;
                        case "VI":
                            dataPoint = AddMostRecent(Objects.VI, objects[i].Index);
                            break;
                    }
                    // Readings with a timestamp in year 2000 or earlier, including default values,
                    // are not plotted.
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

            AddMaxMin(Data);
            AddMaxMin(Data2);
            AddMaxMin(Data3);
            AddMaxMin(Data4);


            // The bounds are padded by 10 percent and left unchanged when no series has data. For
            // example, values from 12 to 40 give MaxValue (int)44.0 = 44 and MinValue floor(10.8)
            // = 10. A max of 3 gives 3, which is raised to 5. A min of 0 or 1 gives 0, which
            // becomes -5. A min of -20 gives floor(-22) = -22.
            if (MaxMinVal.Count > 0)
            {
                MaxValue = (int)(MaxMinVal.Max() + Math.Abs((MaxMinVal.Max() * 0.1)));
                if (MaxValue <= 5)
                {
                    MaxValue = 5;
                }
                MinValue = (int)(Math.Floor(MaxMinVal.Min() - Math.Abs((MaxMinVal.Min() * 0.1))));
                if (MinValue == 0)
                {
                    MinValue = -5;
                }
            }

            Data.ResumeNotifications();
            Data2.ResumeNotifications();
            Data3.ResumeNotifications();
            Data4.ResumeNotifications();
        }

        /// <summary>
        /// The cap is checked before each add, so a full series drops its oldest point and stays at
        /// 17200. At the default 5-second tick that is 86,000 seconds of readings.
        /// </summary>
        private void AddGraphPoint(RadObservableCollection<Datum> col, Core.Data.Datum datum)
        {
            if (col.Count == 17200) // 24 hours
            {
                col.RemoveAt(0);
            }
            col.Add(new Datum { time = datum.Time, value = datum.Value});
        }

        /// <summary>
        /// Adds this series' largest and smallest values to MaxMinVal, cast to int, so any
        /// fractional part is dropped. An empty series contributes nothing.
        /// </summary>
        private void AddMaxMin(RadObservableCollection<Datum> col)
        {
            if (col.Count > 0)
            {
                MaxMinVal.Add((int)col.Max(x => x.value));
                MaxMinVal.Add((int)col.Min(x => x.value));
            }
        }

        /// <summary>
        /// Sets the value through the property, so a change raises the AlignmentDate notification.
        /// </summary>
        private void UpdateAlignmentDate()
        {
            this.AlignmentDate = this.useAlignmentDate ? lastDate : (DateTime?)null;
        }

        /// <summary>
        /// Returns a new command on every get. The command parameter is the slot name that is
        /// passed to AddToGraph.
        /// </summary>
        public RelayCommand<string> AddToGraphCommand
        {
            get { return new RelayCommand<string>(AddToGraph); }
        }
        
    }

}
