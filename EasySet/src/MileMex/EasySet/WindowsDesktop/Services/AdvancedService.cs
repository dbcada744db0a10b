/*
 * Builds a list of editor models for one program item's wizard steps and writes values back to
 * those steps. FillAdvancedList calls Get on each step and picks a combobox, text, checkbox,
 * checkbox-list or time model by the point's kind and, for int points, by unit. ChangeValue finds
 * a model by StepIndex, lets ChechValidation convert its value and call the step's Set, then flags
 * the model and raises OnCollectionChanged. UpdateAdvancedList and UpdateIndex re-read steps to
 * refresh models, swapping in new ones for time steps. The list is a static field, so
 * FillAdvancedList must run first and every instance shares its result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MileMex.EasySet.Core.Data;
using MileMex.EasySet.Core.Hardware;
using static MileMex.EasySet.Core.Hardware.Wizard;
using MileMex.EasySet.WindowsDesktop.Extentions;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.Services
{
    /// <summary>
    /// An instance is tied to one program item for its whole life, because _currentItem is assigned
    /// only in the constructor. The model list is not tied to it: whichever instance last called
    /// FillAdvancedList decides the list that every instance reads, changes and returns.
    /// </summary>
    public class AdvancedService
    {
        #region Variables

        /// <summary>
        /// These three unit codes are compared with IntPoint.unit when models are built and with
        /// the model's Format when an edit is checked. The two sides agree because every time model
        /// copies Format from unit, so a code changed here changes both sides together.
        /// </summary>
        private const int TimeFormatHoursMinutes = 109;
        /// <summary>
        /// Values with this unit are counted in seconds, and their models fold whole days into
        /// Hours, so Hours can go past 23.
        /// </summary>
        private const int TimeFormatHoursMinutesSeconds = 112;
        /// <summary>
        /// Values with this unit are counted in minutes. ChechValidation refuses any edit whose
        /// hours and minutes add up to more than 255 minutes.
        /// </summary>
        private const int TimeFormatShortHoursMinutes = 113;

        /// <summary>
        /// Read through the current item on every access, so it always reflects the wizard
        /// currently attached.
        /// </summary>
        private Step[] _steps { get { return _currentItem.Point.Wizard.AdvancedSteps; } }
        /// <summary>
        /// Set once in the constructor and never reassigned. Both Id and _steps read through it, so
        /// every step lookup follows the same item for the life of the instance.
        /// </summary>
        private ProgramItem _currentItem;
        /// <summary>
        /// Static, so it is shared by all instances. Each call to FillAdvancedList replaces it.
        /// </summary>
        private static List<SetupBaseItemModel> _setupCollection;
        /// <summary>
        /// Equals the id given to the constructor, since the item was picked by matching that id.
        /// </summary>
        public Guid Id { get { return _currentItem.Id; } }

        #endregion
        #region Events

        /// <summary>
        /// Raised only by ChangeValue, with the changed model as sender and an empty EventArgs.
        /// Handlers get the model whether it passed or failed, and can read its IsValid flag to
        /// tell which.
        /// </summary>
        public event EventHandler OnCollectionChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Throws InvalidOperationException if no item has this id, because First does not return
        /// null.
        /// </summary>
        public AdvancedService(Guid id)
        {
            // If several items share the id, the first one in the order GetAllItems returns wins.
            _currentItem = CurrentController.GetAllItems().First(c => c.Id == id);
            // The constructor does not build the model list. FillAdvancedList must be called
            // before the other methods are used. Until then ChangeValue returns quietly and
            // GetAdvancedCollection returns null, while UpdateAdvancedList and UpdateIndex throw
            // on the null list.
            if (_currentItem.Point.Wizard != null)
            {
                ResetAdvanced();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true only when one branch accepts the item and the step's Set also returns true.
        /// The model is changed before Set is called, either SetupItemValue or
        /// SelectedSetupValueString, so a refused edit can still leave the model changed.
        /// </summary>
        public bool ChechValidation(SetupBaseItemModel item, object value)
        {
            try
            {
                // A null DefaultValue is not tested here. Its GetType call below throws, and the
                // catch turns that into false. A null value rejects even time items, whose
                // branches otherwise never read value.
                if (item == null || value == null)
                {
                    return false;
                }
                // The branch is picked by the runtime type of DefaultValue, not by the typed-in
                // value. Time items store a string default, so they skip the number branches and
                // reach the Format checks below. Float is tested before int, so a float item never
                // lands in the int branch.
                if (item.DefaultValue.GetType() == typeof(float) && (value.GetType() == typeof(float) || value.TryParse<float>()))
                {
                    // The value written is the one already on the item, re-parsed from its string
                    // form. The value argument only gates which branch is taken. A SetupItemValue
                    // that does not parse rejects the edit without touching the step.
                    if (item.SetupItemValue.TryParse<float>())
                    {
                        // The item is normalised to a real float before Set, so the step never
                        // receives a string.
                        item.SetupItemValue = float.Parse(item.SetupItemValue.ToString());
                        // The step's own Set result is the final answer. If the step refuses the
                        // number, the model keeps the parsed float and the method returns false.
                        return _steps[item.StepIndex].Set(item.SetupItemValue);
                    }
                    return false;
                }

                // Reached only when the float test failed. An int-defaulted item whose value is
                // neither an int nor parses as one skips this branch and goes on to the remaining
                // checks, which end in false unless one of them matches.
                if (item.DefaultValue.GetType() == typeof(int) && (value.GetType() == typeof(int) || value.TryParse<int>()))
                {
                    if (item.SetupItemValue.TryParse<int>())
                    {
                        // The item is normalised to a real int before Set, so the step never
                        // receives a string.
                        item.SetupItemValue = int.Parse(item.SetupItemValue.ToString());
                        // As in the float branch, the boxed int goes to Set and the step's answer
                        // is returned unchanged.
                        return _steps[item.StepIndex].Set(item.SetupItemValue);
                    }
                    return false;
                }
                // The typed-in value plays no part here. Hours and Minutes come from the
                // block-time model.
                if (item.Format == TimeFormatHoursMinutes)
                {
                    // The 'as' yields null if the model is of another type. The
                    // NullReferenceException that follows is turned into false by the catch below.
                    var myItem = item as SetupBlockTimeItemModel;
                    // The display string is not zero-padded, so 1 hour 5 minutes shows as "1:5".
                    item.SelectedSetupValueString = string.Format("{0}:{1}", myItem.Hours, myItem.Minutes);
                    // The step takes total minutes, for example 1:30 gives 90.
                    return _steps[item.StepIndex].Set(myItem.Hours * 60 + myItem.Minutes);
                }
                // The three time branches test Format, which holds a single value, so at most one
                // of them runs for a given item.
                if (item.Format == TimeFormatHoursMinutesSeconds)
                {
                    var myItem = item as SetupLongTimeItemModel;
                    // The display string is unpadded, so 2 h 3 min 4 s shows as "2:3:4". It is
                    // written even if Set later refuses the value.
                    item.SelectedSetupValueString = string.Format("{0}:{1}:{2}", myItem.Hours, myItem.Minutes, myItem.Seconds);
                    // The step takes total seconds, for example 1:02:03 gives 3723. Hours may
                    // exceed 23, since the load side adds whole days back in.
                    return _steps[item.StepIndex].Set(myItem.Hours * 3600 + myItem.Minutes * 60 + myItem.Seconds);
                }


                if (item.Format == TimeFormatShortHoursMinutes)
                {
                    // Here too a model of another type gives null, and reading Hours on the next
                    // line throws into the catch.
                    var myItem = item as SetupShortTimeItemModel;
                    item.SelectedSetupValueString = string.Format("{0}:{1}", myItem.Hours, myItem.Minutes);
                    //megkötés
                    if (myItem.Hours * 60 + myItem.Minutes > 255)
                    {
                        // Example: 4 h 16 min is 256 minutes and is refused here after the display
                        // string has already been updated. 4 h 15 min, which is 255, goes on to
                        // Set.
                        return false;
                    }

                    return _steps[item.StepIndex].Set(myItem.Hours * 60 + myItem.Minutes);
                }

                if (item.DefaultValue.GetType() == typeof(bool[])
                    && (value.GetType() == typeof(bool[])
                    || value.TryParse<bool[]>()))
                {
                    // If the model is not a SetupBoolArrayItemModel, boolItem is null and reading
                    // BoolArray throws, which the catch reports as false.
                    var boolItem = item as SetupBoolArrayItemModel;

                    // The array written is rebuilt from the checkbox models, so it follows the
                    // user's ticks rather than the value argument.
                    item.SetupItemValue = boolItem.BoolArray.Select(c => c.Value).ToArray();

                    // The array has one entry per checkbox in list order. That order matches the
                    // point's isOn order, because the checkbox list is built by walking isOn.
                    return _steps[item.StepIndex].Set(item.SetupItemValue);
                }

                if (item.DefaultValue.GetType() == typeof(bool)
                    && (value.GetType() == typeof(bool)
                    || value.TryParse<bool>()))
                {
                    // The bool is re-read from the model, not from value. For a stored bool,
                    // ToString gives "True" or "False", which bool.Parse reads back unchanged.
                    if (item.SetupItemValue.TryParse<bool>())
                    {
                        var boolItem = item as SetupBoolItemModel;
                        // The same re-parse step as the number branches, applied to a bool.
                        item.SetupItemValue = bool.Parse(boolItem.SetupItemValue.ToString());
                        return _steps[item.StepIndex].Set(item.SetupItemValue);
                    }
                    return false;
                }

                // Any item type or value shape not matched above is treated as invalid.
                return false;
            }
            catch
            {
                // Every exception, including bad casts and failed Set calls, becomes a plain
                // "invalid" result, and nothing is rethrown.
                return false;
            }
        }

        /// <summary>
        /// Looks the item up by StepIndex rather than by list position. It then flags it valid or
        /// invalid and raises OnCollectionChanged even when validation fails, so the view can show
        /// the error state.
        /// </summary>
        public void ChangeValue(int index, object value)
        {
            // Nothing happens until FillAdvancedList has run at least once.
            if (_setupCollection == null)
            {
                return;
            }
            // If two models share a StepIndex, only the first in list order is checked and
            // flagged.
            var item = _setupCollection.FirstOrDefault(c => c.StepIndex == index);

            // An index with no matching item is ignored silently, and no event is raised.
            if (item == null)
            {
                return;
            }
            // Checking and writing to the step happen together inside ChechValidation, so IsValid
            // tells whether the step took the value, not only whether it parsed.
            if (!ChechValidation(item, value))
            {
                item.IsValid = false;
            }
            else
            {
                item.IsValid = true;
            }
            // The null check stops the raise from throwing when nobody has subscribed. Handlers
            // run on the calling thread before ChangeValue returns, and the model sent is the same
            // object held in the list.
            if (OnCollectionChanged != null)
            {
                OnCollectionChanged(item, new EventArgs());
            }
        }

        /// <summary>
        /// Re-reads every step from the device and overwrites titles, help, defaults, limits and
        /// current values on the existing models in place; a time step's model is replaced in the
        /// list by a freshly built one.
        /// </summary>
        public void UpdateAdvancedList()
        {
            // The current item must have a wizard here, because reading _steps goes through
            // Point.Wizard without a null check. Only a null step array is handled.
            if (_steps == null)
            {
                return;
            }

            // A copy is walked, since time models are replaced in the list below.
            foreach (var item in _setupCollection.ToList())
            {
                // Get is called once per item, and all fields below come from that single
                // snapshot.
                Core.Data.Point point = _steps[item.StepIndex].Get();
                // The branches match on the point's runtime kind. Time steps come back as
                // IntPoints and are handled inside the IntPoint branch by their unit.
                if (point is EnumPoint)
                {
                    var enumValue = point as EnumPoint;
                    var myItem = item as SetupComboboxItemModel;
                    if (myItem == null)
                    {
                        // A model whose type does not match the point kind ends the whole refresh
                        // at this item. Later items are left unrefreshed.
                        return;
                    }

                    // Only options present in validOptions are offered. LanguageCollection below
                    // still maps every option to its text key.
                    ObservableCollection<KeyValuePair<int, string>> collection =
                        new ObservableCollection<KeyValuePair<int, string>>(enumValue.enumPoints
                        .Where(c => enumValue.validOptions.Contains(c.value))
                        .Select(c => new KeyValuePair<int, string>(c.value,
                        Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", c.langIndex)))));

                    myItem.SetupItemValue = enumValue.enumIndex;
                    // Title and Help are looked up by the resource name "_" plus the index, so
                    // LangIndex 12 gives "_12". ResourceManager.GetString returns null for a name
                    // it does not find, which leaves the text null.
                    myItem.Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", enumValue.LangIndex));
                    myItem.Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", enumValue.HelpIndex));
                    myItem.Parameter = string.Format("{0}", enumValue.Parameter);
                    // For the enum branch, properties are set one by one on the existing model, so
                    // the list entry stays the same object and only its contents change.
                    myItem.LanguageCollection = enumValue.enumPoints.Select(c => new KeyValuePair<int, int>(c.value, c.langIndex)).ToList();
                    myItem.SelectCollection = collection;
                    myItem.DefaultValue = enumValue.defaultValue;
                    // The default must be one of the valid options, because First throws
                    // InvalidOperationException when no key matches.
                    myItem.DefaultValueString = string.Format("{0}", collection.First(c => c.Key == enumValue.defaultValue).Value);
                }
                else if (point is FloatPoint)
                {
                    var floatValue = point as FloatPoint;
                    var myItem = item as SetupTextItemModel;
                    if (myItem == null)
                    {
                        return;
                    }

                    myItem.Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", floatValue.LangIndex));
                    myItem.Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", floatValue.HelpIndex));
                    myItem.Parameter = string.Format("{0}", floatValue.Parameter);
                    myItem.DefaultValue = floatValue.defaultValue;
                    // The current device value and the default are kept apart: SetupItemValue
                    // takes value, while DefaultValue and DefaultValueString take defaultValue.
                    myItem.SetupItemValue = floatValue.value;
                    myItem.DefaultValueString = string.Format("{0}", floatValue.defaultValue);
                    // Shows the range as the two resource words wrapped around floor and ceiling.
                    myItem.MinMaxValueString = string.Format("{0} ({1} {2} {3})",
                        Core.Properties.Resources._242, floatValue.valueFloor,
                        Core.Properties.Resources._134, floatValue.valueCeiling);
                }
                else if (point is IntPoint)
                {
                    var intValue = point as IntPoint;
                    //normál intesített
                    var myItem = item as SetupTextItemModel;
                    // Unlike the enum and float branches, a model of another type does not stop
                    // the loop here. A time step's model is a time model, and it is rebuilt below
                    // instead.
                    if (myItem != null)
                    {
                        myItem.Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.LangIndex));
                        myItem.Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.HelpIndex));
                        myItem.Parameter = string.Format("{0}", intValue.Parameter);
                        myItem.DefaultValue = intValue.defaultValue;
                        myItem.SetupItemValue = intValue.value;
                        myItem.DefaultValueString = string.Format("{0}", intValue.defaultValue);
                        myItem.MinMaxValueString = string.Format("{0} ({1} {2} {3})",
                            Core.Properties.Resources._242, intValue.valueFloor,
                            Core.Properties.Resources._134, intValue.valueCeiling);

                    }
                    // Block time works in 15-minute blocks. Value, default and limits are all
                    // minutes.
                    if (intValue.unit == TimeFormatHoursMinutes)
                    {
                        // The controller flag is set whenever a time step is refreshed. Nothing in
                        // this class resets it.
                        CurrentController.IsTimeOnEdition = true;


                        //hh mm
                        var defaultParsed = default(TimeSpan);
                        // Default 90 becomes a 01:30 TimeSpan. DateTime from its ticks lets
                        // "HH:mm" format it as "01:30".
                        defaultParsed = defaultParsed.Add(TimeSpan.FromMinutes(intValue.defaultValue));
                        DateTime convertedDefault = new DateTime(defaultParsed.Ticks);

                        string convertedDefaultString = convertedDefault.ToString("HH:mm");

                        var parsedMin = default(TimeSpan);
                        // Limits show TimeSpan Hours and Minutes without padding or days, so a
                        // ceiling of 1500 minutes (1 day 1 h) shows as "1:0".
                        parsedMin = parsedMin.Add(TimeSpan.FromMinutes(intValue.valueFloor));

                        var parsedMax = default(TimeSpan);
                        parsedMax = parsedMax.Add(TimeSpan.FromMinutes(intValue.valueCeiling));

                        //convert to blockvalue
                        #region Deserialize

                        int hours = 0;
                        int minuts = 0;
                        int counter = 0;
                        // Counts whole 15-minute blocks. Any remainder under 15 is dropped, so 100
                        // minutes gives 6 blocks.
                        int guard = intValue.value / 15;
                        if (guard != 0)
                        {
                            for (int i = 0; i < guard; i++)
                            {
                                counter++;
                                minuts += 15;
                                // Four blocks roll over into one hour. For example, 100 minutes
                                // gives hours 1, minutes 30 and counter 2, so counter always ends
                                // in 0..3.
                                if (counter == 4)
                                {
                                    minuts = counter = 0;
                                    hours++;
                                }
                            }
                        }
                        // SetupItemValue below comes from this DateTime's Hour and Minute, which
                        // wrap after 24 hours. 1500 minutes therefore gives Hours 25, while the
                        // string shows "1:0".
                        DateTime convertedValue = default(DateTime).AddHours(hours).AddMinutes(minuts);

                        #endregion

                        // Built from the same fields as in FillAdvancedList, as the block-time
                        // form of this step.
                        var itemTime = new SetupBlockTimeItemModel()
                        {
                            Format = intValue.unit,
                            StepIndex = item.StepIndex,
                            Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.LangIndex)),
                            Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.HelpIndex)),
                            Parameter = string.Format("{0}", intValue.Parameter),
                            DefaultValue = convertedDefaultString,
                            DefaultValueString = convertedDefaultString,
                            Minimum = string.Format("{0}:{1}", parsedMin.Hours, parsedMin.Minutes),
                            Maximum = string.Format("{0}:{1}", parsedMax.Hours, parsedMax.Minutes),
                            SetupItemValue = string.Format("{0}:{1}", convertedValue.Hour, convertedValue.Minute),
                            Hours = hours,
                            Minutes = minuts,
                            BlockCount = counter,
                            IsExpanded = true
                        };
                        // IndexOf finds the old model by reference. The replacement is a new
                        // object, so any reference held elsewhere to the old model no longer
                        // matches the list entry.
                        _setupCollection[_setupCollection.IndexOf(item)] = itemTime;
                    }
                    // These are separate ifs rather than else-ifs, but unit holds one value, so at
                    // most one time branch runs per step.
                    if (intValue.unit == TimeFormatHoursMinutesSeconds)
                    {
                        //hh mm ss
                        var defaultParsed = default(TimeSpan);
                        // This value is in seconds, unlike the two other time formats, which use
                        // minutes.
                        defaultParsed = defaultParsed.Add(TimeSpan.FromSeconds(intValue.defaultValue));

                        var parsedMin = default(TimeSpan);
                        parsedMin = parsedMin.Add(TimeSpan.FromSeconds(intValue.valueFloor));

                        var parsedMax = default(TimeSpan);
                        parsedMax = parsedMax.Add(TimeSpan.FromSeconds(intValue.valueCeiling));

                        var parsedValue = default(TimeSpan);
                        parsedValue = parsedValue.Add(TimeSpan.FromSeconds(intValue.value));

                        CurrentController.IsTimeOnEdition = true;

                        // Hours takes in Days * 24. For example, 90000 seconds is 1 day 1 h, which
                        // gives Hours 25, Minutes 0, Seconds 0 and the string "25:0:0".
                        var itemTime = new SetupLongTimeItemModel()
                        {
                            Format = intValue.unit,
                            StepIndex = item.StepIndex,
                            Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.LangIndex)),
                            Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.HelpIndex)),
                            Parameter = string.Format("{0}", intValue.Parameter),
                            DefaultValue = string.Format("{0}:{1}:{2}", defaultParsed.Hours + (defaultParsed.Days * 24), defaultParsed.Minutes, defaultParsed.Seconds),
                            DefaultValueString = string.Format("{0}:{1}:{2}", defaultParsed.Hours + (defaultParsed.Days * 24), defaultParsed.Minutes, defaultParsed.Seconds),
                            Minimum = string.Format("{0}:{1}:{2}", parsedMin.Hours + (parsedMin.Days * 24), parsedMin.Minutes, parsedMin.Seconds),
                            Maximum = string.Format("{0}:{1}:{2}", parsedMax.Hours + (parsedMax.Days * 24), parsedMax.Minutes, parsedMax.Seconds),
                            SetupItemValue = string.Format("{0}:{1}:{2}", parsedValue.Hours + (parsedValue.Days * 24), parsedValue.Minutes, parsedValue.Seconds),
                            Hours = parsedValue.Hours + (parsedValue.Days * 24),
                            Minutes = parsedValue.Minutes,
                            Seconds = parsedValue.Seconds,
                            IsExpanded = true
                        };
                        // The long-time model takes the old entry's place in the same way as in
                        // the block-time branch.
                        _setupCollection[_setupCollection.IndexOf(item)] = itemTime;
                    }
                    if (intValue.unit == TimeFormatShortHoursMinutes)
                    {
                        //hh mm
                        var defaultParsed = default(TimeSpan);
                        // Values are taken as minutes. Days are not added here, so only the 0..23
                        // hour part of a value is shown.
                        defaultParsed = defaultParsed.Add(TimeSpan.FromMinutes(intValue.defaultValue));

                        var parsedMin = default(TimeSpan);
                        parsedMin = parsedMin.Add(TimeSpan.FromMinutes(intValue.valueFloor));

                        var parsedMax = default(TimeSpan);
                        parsedMax = parsedMax.Add(TimeSpan.FromMinutes(intValue.valueCeiling));

                        var parsedValue = default(TimeSpan);
                        // For example, 125 minutes gives Hours 2 and Minutes 5, shown as "2:5".
                        parsedValue = parsedValue.Add(TimeSpan.FromMinutes(intValue.value));

                        CurrentController.IsTimeOnEdition = true;

                        var itemTime = new SetupShortTimeItemModel()
                        {
                            Format = intValue.unit,
                            StepIndex = item.StepIndex,
                            Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.LangIndex)),
                            Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.HelpIndex)),
                            Parameter = string.Format("{0}", intValue.Parameter),
                            DefaultValue = string.Format("{0}:{1}", defaultParsed.Hours, defaultParsed.Minutes),
                            DefaultValueString = string.Format("{0}:{1}", defaultParsed.Hours, defaultParsed.Minutes),
                            Minimum = string.Format("{0}:{1}", parsedMin.Hours, parsedMin.Minutes),
                            Maximum = string.Format("{0}:{1}", parsedMax.Hours, parsedMax.Minutes),
                            SetupItemValue = string.Format("{0}:{1}", parsedValue.Hours, parsedValue.Minutes),
                            Hours = parsedValue.Hours,
                            Minutes = parsedValue.Minutes,
                            IsExpanded = true
                        };
                        _setupCollection[_setupCollection.IndexOf(item)] = itemTime;
                    }
                }
                else if (point is BoolPoint)
                {
                    var boolValue = point as BoolPoint;

                    var boolItem = item as SetupBoolItemModel;
                    if (boolItem == null)
                    {
                        return;
                    }

                    boolItem.Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.LangIndex));
                    boolItem.Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.HelpIndex));
                    boolItem.Parameter = string.Format("{0}", boolValue.Parameter);
                    boolItem.DefaultValue = boolValue.defaultValue;
                    // SetupItemValue takes isOn, the step's current state, while DefaultValue
                    // keeps defaultValue, so the two can differ.
                    boolItem.SetupItemValue = boolValue.isOn;
                    // Picks the on or off resource word. The empty string stands in if the
                    // resource is missing.
                    boolItem.DefaultValueString = (boolValue.defaultValue ? Core.Properties.Resources._164 : Core.Properties.Resources._165) ?? "";
                }
                else if (point is BoolArrayPoint)
                {
                    var boolValue = (point as BoolArrayPoint);
                    // This first list is the one kept when the model is already a
                    // SetupBoolArrayItemModel. Otherwise it is replaced below by a list built the
                    // same way.
                    ObservableCollection<BoolItemModel> collection = new ObservableCollection<BoolItemModel>();
                    // Each flag needs a matching entry in boolLangIndexes at the same index,
                    // because the two arrays are read in step.
                    for (int i = 0; i < boolValue.isOn.Length; i++)
                    {
                        collection.Add(new BoolItemModel()
                        {
                            Text = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.boolLangIndexes[i])),
                            Value = boolValue.isOn[i]
                        });
                    }

                    var boolArrayItem = item as SetupBoolArrayItemModel;
                    if (boolArrayItem == null)
                    {
                        // A model of another type gets a fresh checkbox list plus a summary string
                        // of the ticked labels.
                        collection = new ObservableCollection<BoolItemModel>();
                        var selectedValue = "";
                        for (int i = 0; i < boolValue.isOn.Length; i++)
                        {
                            collection.Add(new BoolItemModel()
                            {
                                Text = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.boolLangIndexes[i])),
                                Value = boolValue.isOn[i]
                            });
                            if (boolValue.isOn[i])
                            {
                                selectedValue += " " + Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.boolLangIndexes[i]));
                            }
                        }
                        // With no flag ticked, the summary falls back to the _2021 resource text.
                        if (selectedValue.Length < 1)
                        {
                            selectedValue = Core.Properties.Resources._2021;
                        }
                        // The position is found through the step at the old model's StepIndex.
                        // IndexOf returns the first match, so the result equals item.StepIndex
                        // unless the same step object also sits earlier in _steps.
                        boolArrayItem = new SetupBoolArrayItemModel()
                        {
                            Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.LangIndex)),
                            Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.HelpIndex)),
                            Parameter = string.Format("{0}", boolValue.Parameter),
                            StepIndex = _steps.ToList().IndexOf(_steps[item.StepIndex]),
                            BoolArray = collection,
                            DefaultValue = boolValue.defaultValue,
                            SetupItemValue = boolValue.isOn,
                            DefaultValueString = string.Format("{0}", boolValue.defaultValue),
                        };
                        boolArrayItem.SelectedSetupValueString = selectedValue;
                    }

                    boolArrayItem.Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.LangIndex));
                    boolArrayItem.Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.HelpIndex));
                    boolArrayItem.Parameter = string.Format("{0}", boolValue.Parameter);
                    // BoolArray is replaced by a new collection rather than updated entry by
                    // entry. Ticks not yet sent through ChechValidation are overwritten by the
                    // step's current state.
                    boolArrayItem.BoolArray = collection;
                    boolArrayItem.DefaultValue = boolValue.defaultValue;
                    boolArrayItem.SetupItemValue = boolValue.isOn;
                    boolArrayItem.DefaultValueString = string.Format("{0}", boolValue.defaultValue);
                }
            }
        }

        /// <summary>
        /// Refreshes one item and returns it; a time step gets a freshly built model, which also
        /// takes the old one's place in the list. The index is both the step index and the list
        /// position, which holds because FillAdvancedList adds exactly one model per step in step
        /// order. It returns null when the model type does not match the point kind.
        /// </summary>
        public SetupBaseItemModel UpdateIndex(int index)
        {
            // Get is called before the list is read, so an index out of range for _steps throws
            // before ElementAt runs. Unlike ChechValidation, nothing here catches exceptions, so
            // they reach the caller.
            Core.Data.Point point = _steps[index].Get();
            // ElementAt is used by position, so a list out of step with _steps would pair the
            // wrong item and step.
            var item = _setupCollection.ElementAt(index);

            // The branches follow UpdateAdvancedList, but a type mismatch returns null for this
            // one index instead of ending a loop.
            if (point is EnumPoint)
            {
                var enumValue = point as EnumPoint;
                var myItem = item as SetupComboboxItemModel;
                if (myItem == null)
                {
                    return null;
                }

                ObservableCollection<KeyValuePair<int, string>> collection =
                    new ObservableCollection<KeyValuePair<int, string>>(enumValue.enumPoints
                    .Where(c => enumValue.validOptions.Contains(c.value))
                    .Select(c => new KeyValuePair<int, string>(c.value,
                    Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", c.langIndex)))));

                myItem.SetupItemValue = enumValue.enumIndex;
                myItem.Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", enumValue.LangIndex));
                myItem.Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", enumValue.HelpIndex));
                myItem.Parameter = string.Format("{0}", enumValue.Parameter);
                // Each enum field is rewritten on the model already at this index, so the same
                // object is returned below.
                myItem.LanguageCollection = enumValue.enumPoints.Select(c => new KeyValuePair<int, int>(c.value, c.langIndex)).ToList();
                myItem.SelectCollection = collection;
                myItem.DefaultValue = enumValue.defaultValue;
                // The default must be one of the valid options, because First throws when no key
                // matches.
                myItem.DefaultValueString = string.Format("{0}", collection.First(c => c.Key == enumValue.defaultValue).Value);

            }
            else if (point is FloatPoint)
            {
                var floatValue = point as FloatPoint;
                var myItem = item as SetupTextItemModel;
                if (myItem == null)
                {
                    return null;
                }

                myItem.Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", floatValue.LangIndex));
                myItem.Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", floatValue.HelpIndex));
                myItem.Parameter = string.Format("{0}", floatValue.Parameter);
                myItem.DefaultValue = floatValue.defaultValue;
                myItem.SetupItemValue = floatValue.value;
                myItem.DefaultValueString = string.Format("{0}", floatValue.defaultValue);
                myItem.MinMaxValueString = string.Format("{0} ({1} {2} {3})",
                    Core.Properties.Resources._242, floatValue.valueFloor,
                    Core.Properties.Resources._134, floatValue.valueCeiling);
            }
            else if (point is IntPoint)
            {
                var intValue = point as IntPoint;
                //normál intesített
                var myItem = item as SetupTextItemModel;
                // A model of another type is not an error for an IntPoint, because time steps hold
                // time models that are rebuilt below.
                if (myItem != null)
                {
                    myItem.Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.LangIndex));
                    myItem.Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.HelpIndex));
                    myItem.Parameter = string.Format("{0}", intValue.Parameter);
                    myItem.DefaultValue = intValue.defaultValue;
                    myItem.SetupItemValue = intValue.value;
                    myItem.DefaultValueString = string.Format("{0}", intValue.defaultValue);
                    myItem.MinMaxValueString = string.Format("{0} ({1} {2} {3})",
                        Core.Properties.Resources._242, intValue.valueFloor,
                        Core.Properties.Resources._134, intValue.valueCeiling);

                }
                // The conversion is the same as in UpdateAdvancedList, but the new model goes
                // straight to this index instead of being found with IndexOf.
                if (intValue.unit == TimeFormatHoursMinutes)
                {
                    CurrentController.IsTimeOnEdition = true;


                    //hh mm
                    var defaultParsed = default(TimeSpan);
                    defaultParsed = defaultParsed.Add(TimeSpan.FromMinutes(intValue.defaultValue));
                    // A default of a day or more wraps, because "HH:mm" shows only the time of
                    // day. 1500 minutes gives "01:00".
                    DateTime convertedDefault = new DateTime(defaultParsed.Ticks);

                    string convertedDefaultString = convertedDefault.ToString("HH:mm");

                    var parsedMin = default(TimeSpan);
                    parsedMin = parsedMin.Add(TimeSpan.FromMinutes(intValue.valueFloor));

                    var parsedMax = default(TimeSpan);
                    parsedMax = parsedMax.Add(TimeSpan.FromMinutes(intValue.valueCeiling));

                    //convert to blockvalue
                    #region Deserialize

                    int hours = 0;
                    int minuts = 0;
                    int counter = 0;
                    // 15-minute blocks with remainder dropped, as in UpdateAdvancedList. For
                    // example, 100 minutes gives 1 h 30 min and counter 2.
                    int guard = intValue.value / 15;
                    if (guard != 0)
                    {
                        for (int i = 0; i < guard; i++)
                        {
                            counter++;
                            minuts += 15;
                            if (counter == 4)
                            {
                                minuts = counter = 0;
                                hours++;
                            }
                        }
                    }
                    DateTime convertedValue = default(DateTime).AddHours(hours).AddMinutes(minuts);

                    #endregion

                    var itemTime = new SetupBlockTimeItemModel()
                    {
                        Format = intValue.unit,
                        StepIndex = item.StepIndex,
                        Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.LangIndex)),
                        Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.HelpIndex)),
                        Parameter = string.Format("{0}", intValue.Parameter),
                        DefaultValue = convertedDefaultString,
                        DefaultValueString = convertedDefaultString,
                        Minimum = string.Format("{0}:{1}", parsedMin.Hours, parsedMin.Minutes),
                        Maximum = string.Format("{0}:{1}", parsedMax.Hours, parsedMax.Minutes),
                        SetupItemValue = string.Format("{0}:{1}", convertedValue.Hour, convertedValue.Minute),
                        Hours = hours,
                        Minutes = minuts,
                        BlockCount = counter,
                        IsExpanded = true
                    };
                    // Assigning item as well makes the final return hand back the new model rather
                    // than the one it replaced.
                    _setupCollection[index] = item = itemTime;
                }
                if (intValue.unit == TimeFormatHoursMinutesSeconds)
                {
                    //hh mm ss
                    var defaultParsed = default(TimeSpan);
                    defaultParsed = defaultParsed.Add(TimeSpan.FromSeconds(intValue.defaultValue));

                    var parsedMin = default(TimeSpan);
                    parsedMin = parsedMin.Add(TimeSpan.FromSeconds(intValue.valueFloor));

                    var parsedMax = default(TimeSpan);
                    parsedMax = parsedMax.Add(TimeSpan.FromSeconds(intValue.valueCeiling));

                    var parsedValue = default(TimeSpan);
                    // For example, 7384 seconds gives Hours 2, Minutes 3, Seconds 4 and the string
                    // "2:3:4".
                    parsedValue = parsedValue.Add(TimeSpan.FromSeconds(intValue.value));

                    CurrentController.IsTimeOnEdition = true;

                    var itemTime = new SetupLongTimeItemModel()
                    {
                        Format = intValue.unit,
                        StepIndex = item.StepIndex,
                        Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.LangIndex)),
                        Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.HelpIndex)),
                        Parameter = string.Format("{0}", intValue.Parameter),
                        DefaultValue = string.Format("{0}:{1}:{2}", defaultParsed.Hours + (defaultParsed.Days * 24), defaultParsed.Minutes, defaultParsed.Seconds),
                        DefaultValueString = string.Format("{0}:{1}:{2}", defaultParsed.Hours + (defaultParsed.Days * 24), defaultParsed.Minutes, defaultParsed.Seconds),
                        Minimum = string.Format("{0}:{1}:{2}", parsedMin.Hours + (parsedMin.Days * 24), parsedMin.Minutes, parsedMin.Seconds),
                        Maximum = string.Format("{0}:{1}:{2}", parsedMax.Hours + (parsedMax.Days * 24), parsedMax.Minutes, parsedMax.Seconds),
                        SetupItemValue = string.Format("{0}:{1}:{2}", parsedValue.Hours + (parsedValue.Days * 24), parsedValue.Minutes, parsedValue.Seconds),
                        Hours = parsedValue.Hours + (parsedValue.Days * 24),
                        Minutes = parsedValue.Minutes,
                        Seconds = parsedValue.Seconds,
                        IsExpanded = true
                    };
                    // As in the block-time branch, the new model replaces this index and becomes
                    // the return value.
                    _setupCollection[index] = item = itemTime;

                }
                if (intValue.unit == TimeFormatShortHoursMinutes)
                {
                    //hh mm
                    var defaultParsed = default(TimeSpan);
                    defaultParsed = defaultParsed.Add(TimeSpan.FromMinutes(intValue.defaultValue));

                    var parsedMin = default(TimeSpan);
                    parsedMin = parsedMin.Add(TimeSpan.FromMinutes(intValue.valueFloor));

                    var parsedMax = default(TimeSpan);
                    parsedMax = parsedMax.Add(TimeSpan.FromMinutes(intValue.valueCeiling));

                    var parsedValue = default(TimeSpan);
                    parsedValue = parsedValue.Add(TimeSpan.FromMinutes(intValue.value));

                    CurrentController.IsTimeOnEdition = true;

                    // Hours here is the TimeSpan's 0..23 part, so 1500 minutes gives Hours 1,
                    // Minutes 0 and the string "1:0".
                    var itemTime = new SetupShortTimeItemModel()
                    {
                        Format = intValue.unit,
                        StepIndex = item.StepIndex,
                        Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.LangIndex)),
                        Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intValue.HelpIndex)),
                        Parameter = string.Format("{0}", intValue.Parameter),
                        DefaultValue = string.Format("{0}:{1}", defaultParsed.Hours, defaultParsed.Minutes),
                        DefaultValueString = string.Format("{0}:{1}", defaultParsed.Hours, defaultParsed.Minutes),
                        Minimum = string.Format("{0}:{1}", parsedMin.Hours, parsedMin.Minutes),
                        Maximum = string.Format("{0}:{1}", parsedMax.Hours, parsedMax.Minutes),
                        SetupItemValue = string.Format("{0}:{1}", parsedValue.Hours, parsedValue.Minutes),
                        Hours = parsedValue.Hours,
                        Minutes = parsedValue.Minutes,
                        IsExpanded = true
                    };
                    _setupCollection[index] = item = itemTime;
                }
            }
            else if (point is BoolPoint)
            {
                var boolValue = point as BoolPoint;

                var boolItem = item as SetupBoolItemModel;
                if (boolItem == null)
                {
                    return null;
                }

                boolItem.Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.LangIndex));
                boolItem.Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.HelpIndex));
                boolItem.Parameter = string.Format("{0}", boolValue.Parameter);
                boolItem.DefaultValue = boolValue.defaultValue;
                boolItem.SetupItemValue = boolValue.isOn;
                // Missing resource text is replaced by the empty string.
                boolItem.DefaultValueString = (boolValue.defaultValue ? Core.Properties.Resources._164 : Core.Properties.Resources._165) ?? "";
            }
            else if (point is BoolArrayPoint)
            {
                var boolValue = (point as BoolArrayPoint);
                ObservableCollection<BoolItemModel> collection = new ObservableCollection<BoolItemModel>();
                for (int i = 0; i < boolValue.isOn.Length; i++)
                {
                    collection.Add(new BoolItemModel()
                    {
                        Text = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.boolLangIndexes[i])),
                        Value = boolValue.isOn[i]
                    });
                }

                var boolArrayItem = item as SetupBoolArrayItemModel;
                if (boolArrayItem == null)
                {
                    collection = new ObservableCollection<BoolItemModel>();
                    var selectedValue = "";
                    for (int i = 0; i < boolValue.isOn.Length; i++)
                    {
                        collection.Add(new BoolItemModel()
                        {
                            Text = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.boolLangIndexes[i])),
                            Value = boolValue.isOn[i]
                        });
                        if (boolValue.isOn[i])
                        {
                            selectedValue += " " + Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.boolLangIndexes[i]));
                        }
                    }
                    // With no flag ticked, the summary falls back to the _2021 resource text.
                    if (selectedValue.Length < 1)
                    {
                        selectedValue = Core.Properties.Resources._2021;
                    }
                    boolArrayItem = new SetupBoolArrayItemModel()
                    {
                        Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.LangIndex)),
                        Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.HelpIndex)),
                        Parameter = string.Format("{0}", boolValue.Parameter),
                        StepIndex = _steps.ToList().IndexOf(_steps[item.StepIndex]),
                        BoolArray = collection,
                        DefaultValue = boolValue.defaultValue,
                        SetupItemValue = boolValue.isOn,
                        DefaultValueString = string.Format("{0}", boolValue.defaultValue),
                    };
                    boolArrayItem.SelectedSetupValueString = selectedValue;
                }

                boolArrayItem.Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.LangIndex));
                boolArrayItem.Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolValue.HelpIndex));
                boolArrayItem.Parameter = string.Format("{0}", boolValue.Parameter);
                // BoolArray gets a fresh collection built from isOn. Checkbox models bound before
                // this call are no longer the ones in the model.
                boolArrayItem.BoolArray = collection;
                boolArrayItem.DefaultValue = boolValue.defaultValue;
                boolArrayItem.SetupItemValue = boolValue.isOn;
                boolArrayItem.DefaultValueString = string.Format("{0}", boolValue.defaultValue);
            }
            // For time steps this is the newly built model. For every other branch, and for a
            // point kind no branch matches, it is the model that was already at this index.
            return item;
        }

        public void ResetAdvanced()
        {

        }

        /// <summary>
        /// Rebuilds the model list from scratch, with one entry per wizard step in step order.
        /// Without a wizard or steps, the list is left empty rather than null, so later lookups
        /// find nothing instead of failing.
        /// </summary>
        public void FillAdvancedList()
        {
            // The field is static, so the list built here is the one every instance of this
            // service reads.
            _setupCollection = new List<SetupBaseItemModel>();

            // Both guards run after the reset, so the previous item's models are dropped even when
            // nothing new is built.
            if (_currentItem.Point.Wizard == null)
            {
                return;
            }
            if (_steps == null)
            {
                return;
            }

            // The order is kept, so list position equals StepIndex, which UpdateIndex relies on.
            foreach (var step in _steps)
            {
                // Each step is read once here. Later changes on the device reach the models only
                // through UpdateAdvancedList or UpdateIndex.
                Core.Data.Point item = step.Get();
                SetupBaseItemModel itemModel = null;

                if (item is EnumPoint)
                {
                    var enumItem = item as EnumPoint;

                    ObservableCollection<KeyValuePair<int, string>> collection =
                        new ObservableCollection<KeyValuePair<int, string>>(enumItem.enumPoints
                        .Where(c => enumItem.validOptions.Contains(c.value))
                        .Select(c => new KeyValuePair<int, string>(c.value,
                        Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", c.langIndex)))));

                    // DefaultValueString uses First, so a defaultValue missing from validOptions
                    // throws here. That ends the fill with only the earlier steps' models in the
                    // list.
                    itemModel = new SetupComboboxItemModel
                    {
                        Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", item.LangIndex)),
                        Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", item.HelpIndex)),
                        Parameter = string.Format("{0}", item.Parameter),
                        StepIndex = _steps.ToList().IndexOf(step),
                        LanguageCollection = enumItem.enumPoints.Select(c => new KeyValuePair<int, int>(c.value, c.langIndex)).ToList(),
                        SelectCollection = collection,
                        DefaultValue = enumItem.defaultValue,
                        DefaultValueString = string.Format("{0}",
                            collection.First(c => c.Key == enumItem.defaultValue).Value),
                        SetupItemValue = enumItem.enumIndex,
                    };
                }
                else
                {
                    if (item is FloatPoint)
                    {
                        var floatItem = (item as FloatPoint);
                        // StepIndex comes from _steps.ToList().IndexOf(step), which copies the
                        // array for each model. If the same step object appears twice, both models
                        // get the first position.
                        itemModel = new SetupTextItemModel
                        {
                            Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", item.LangIndex)),
                            Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", item.HelpIndex)),
                            Parameter = string.Format("{0}", item.Parameter),
                            StepIndex = _steps.ToList().IndexOf(step),

                            DefaultValue = floatItem.defaultValue,
                            SetupItemValue = floatItem.value,
                            DefaultValueString = string.Format("{0}", floatItem.defaultValue),
                            MinMaxValueString = string.Format("{0} ({1} {2} {3})",
                            Core.Properties.Resources._242, floatItem.valueFloor,
                            Core.Properties.Resources._134, floatItem.valueCeiling),
                        };
                    }
                    else if (item is IntPoint)
                    {
                        var intItem = (item as IntPoint);
                        //normál intesített
                        if (itemModel == null)
                        {
                            // A plain text model is built for every IntPoint. The time branches
                            // below replace it when the unit matches, and any other unit keeps it.
                            itemModel = new SetupTextItemModel
                            {
                                Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", item.LangIndex)),
                                Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", item.HelpIndex)),
                                Parameter = string.Format("{0}", item.Parameter),
                                StepIndex = _steps.ToList().IndexOf(step),

                                DefaultValue = intItem.defaultValue,
                                SetupItemValue = intItem.value,
                                DefaultValueString = string.Format("{0}", intItem.defaultValue),
                                MinMaxValueString = string.Format("{0} ({1} {2} {3})",
                                Core.Properties.Resources._242, intItem.valueFloor,
                                Core.Properties.Resources._134, intItem.valueCeiling),

                            };
                        }
                        // The unit value selects the time editor. Any other unit keeps the plain
                        // number model.
                        if (intItem.unit == TimeFormatHoursMinutes)
                        {
                            //hh mm
                            var defaultParsed = default(TimeSpan);
                            // Default 90 minutes formats as "01:30". Limits show without padding,
                            // for example 15 minutes gives "0:15".
                            defaultParsed = defaultParsed.Add(TimeSpan.FromMinutes(intItem.defaultValue));
                            DateTime convertedDefault = new DateTime(defaultParsed.Ticks);

                            string convertedDefaultString = convertedDefault.ToString("HH:mm");

                            var parsedMin = default(TimeSpan);
                            parsedMin = parsedMin.Add(TimeSpan.FromMinutes(intItem.valueFloor));

                            var parsedMax = default(TimeSpan);
                            parsedMax = parsedMax.Add(TimeSpan.FromMinutes(intItem.valueCeiling));

                            //convert to blockvalue
                            #region Deserialize

                            int hours = 0;
                            int minuts = 0;
                            int counter = 0;
                            // Whole 15-minute blocks only. For example, 100 minutes gives hours 1,
                            // minutes 30 and BlockCount 2, and the leftover 10 minutes is not
                            // shown.
                            int guard = intItem.value / 15;
                            if (guard != 0)
                            {
                                for (int i = 0; i < guard; i++)
                                {
                                    counter++;
                                    minuts += 15;
                                    if (counter == 4)
                                    {
                                        minuts = counter = 0;
                                        hours++;
                                    }
                                }
                            }
                            DateTime convertedValue = default(DateTime).AddHours(hours).AddMinutes(minuts);

                            #endregion

                            // Time models built here leave IsExpanded at its default and do not
                            // set CurrentController.IsTimeOnEdition. The refresh paths in
                            // UpdateAdvancedList and UpdateIndex do both.
                            itemModel = new SetupBlockTimeItemModel()
                            {
                                Format = intItem.unit,
                                StepIndex = _steps.ToList().IndexOf(step),
                                Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intItem.LangIndex)),
                                Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intItem.HelpIndex)),
                                Parameter = string.Format("{0}", intItem.Parameter),
                                DefaultValue = convertedDefaultString,
                                DefaultValueString = convertedDefaultString,
                                Minimum = string.Format("{0}:{1}", parsedMin.Hours, parsedMin.Minutes),
                                Maximum = string.Format("{0}:{1}", parsedMax.Hours, parsedMax.Minutes),
                                SetupItemValue = string.Format("{0}:{1}", convertedValue.Hour, convertedValue.Minute),
                                Hours = hours,
                                Minutes = minuts,
                                BlockCount = counter,
                            };
                        }
                        else if (intItem.unit == TimeFormatHoursMinutesSeconds) //hh mm ss
                        {
                            //hh mm ss
                            var defaultParsed = default(TimeSpan);
                            // This unit counts seconds, while the two other time units count
                            // minutes.
                            defaultParsed = defaultParsed.Add(TimeSpan.FromSeconds(intItem.defaultValue));

                            var parsedMin = default(TimeSpan);
                            parsedMin = parsedMin.Add(TimeSpan.FromSeconds(intItem.valueFloor));

                            var parsedMax = default(TimeSpan);
                            parsedMax = parsedMax.Add(TimeSpan.FromSeconds(intItem.valueCeiling));

                            var parsedValue = default(TimeSpan);
                            parsedValue = parsedValue.Add(TimeSpan.FromSeconds(intItem.value));

                            // Days fold into Hours here too, so a ceiling of 172800 seconds shows
                            // as "48:0:0".
                            itemModel = new SetupLongTimeItemModel()
                            {
                                Format = intItem.unit,
                                StepIndex = _steps.ToList().IndexOf(step),
                                Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intItem.LangIndex)),
                                Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intItem.HelpIndex)),
                                Parameter = string.Format("{0}", intItem.Parameter),
                                DefaultValue = string.Format("{0}:{1}:{2}", defaultParsed.Hours + (defaultParsed.Days * 24), defaultParsed.Minutes, defaultParsed.Seconds),
                                DefaultValueString = string.Format("{0}:{1}:{2}", defaultParsed.Hours + (defaultParsed.Days * 24), defaultParsed.Minutes, defaultParsed.Seconds),
                                Minimum = string.Format("{0}:{1}:{2}", parsedMin.Hours + (parsedMin.Days * 24), parsedMin.Minutes, parsedMin.Seconds),
                                Maximum = string.Format("{0}:{1}:{2}", parsedMax.Hours + (parsedMax.Days * 24), parsedMax.Minutes, parsedMax.Seconds),
                                SetupItemValue = string.Format("{0}:{1}:{2}", parsedValue.Hours + (parsedValue.Days * 24), parsedValue.Minutes, parsedValue.Seconds),
                                Hours = parsedValue.Hours + (parsedValue.Days * 24),
                                Minutes = parsedValue.Minutes,
                                Seconds = parsedValue.Seconds
                            };
                        }
                        else if (intItem.unit == TimeFormatShortHoursMinutes) //hh mm
                        {
                            //hh mm
                            var defaultParsed = default(TimeSpan);
                            // Values are read as minutes. Hours is the 0..23 part of the TimeSpan,
                            // and days are not added.
                            defaultParsed = defaultParsed.Add(TimeSpan.FromMinutes(intItem.defaultValue));

                            var parsedMin = default(TimeSpan);
                            parsedMin = parsedMin.Add(TimeSpan.FromMinutes(intItem.valueFloor));

                            var parsedMax = default(TimeSpan);
                            parsedMax = parsedMax.Add(TimeSpan.FromMinutes(intItem.valueCeiling));

                            var parsedValue = default(TimeSpan);
                            // Example: 1500 minutes is 1 day 1 h. Without the days, the model
                            // holds Hours 1, Minutes 0 and the string "1:0".
                            parsedValue = parsedValue.Add(TimeSpan.FromMinutes(intItem.value));

                            itemModel = new SetupShortTimeItemModel()
                            {
                                Format = intItem.unit,
                                StepIndex = _steps.ToList().IndexOf(step),
                                Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intItem.LangIndex)),
                                Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", intItem.HelpIndex)),
                                Parameter = string.Format("{0}", intItem.Parameter),
                                DefaultValue = string.Format("{0}:{1}", defaultParsed.Hours, defaultParsed.Minutes),
                                DefaultValueString = string.Format("{0}:{1}", defaultParsed.Hours, defaultParsed.Minutes),
                                Minimum = string.Format("{0}:{1}", parsedMin.Hours, parsedMin.Minutes),
                                Maximum = string.Format("{0}:{1}", parsedMax.Hours, parsedMax.Minutes),
                                SetupItemValue = string.Format("{0}:{1}", parsedValue.Hours, parsedValue.Minutes),
                                Hours = parsedValue.Hours,
                                Minutes = parsedValue.Minutes
                            };
                        }
                    }
                    else if (item is BoolPoint)
                    {
                        var boolPoint = item as BoolPoint;

                        // Unlike the refresh paths, DefaultValueString has no ?? fallback here, so
                        // a missing resource leaves it null.
                        itemModel = new SetupBoolItemModel()
                        {
                            Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", item.LangIndex)),
                            Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", item.HelpIndex)),
                            Parameter = string.Format("{0}", item.Parameter),
                            StepIndex = _steps.ToList().IndexOf(step),

                            DefaultValue = boolPoint.defaultValue,
                            SetupItemValue = boolPoint.isOn,
                            DefaultValueString = boolPoint.defaultValue ? Core.Properties.Resources._164 : Core.Properties.Resources._165,
                        };
                    }
                    else if (item is BoolArrayPoint)
                    {
                        var boolPoint = (item as BoolArrayPoint);
                        ObservableCollection<BoolItemModel> collection = new ObservableCollection<BoolItemModel>();
                        string selectedValue = "";
                        // Labels and flags are paired by index, so boolLangIndexes must be at
                        // least as long as isOn.
                        for (int i = 0; i < boolPoint.isOn.Length; i++)
                        {
                            collection.Add(new BoolItemModel()
                            {
                                Text = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolPoint.boolLangIndexes[i])),
                                Value = boolPoint.isOn[i]
                            });

                            if (boolPoint.isOn[i])
                            {
                                // Each ticked label is prefixed with a space, so the summary
                                // starts with one, for example " A B".
                                selectedValue += " " + Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", boolPoint.boolLangIndexes[i]));
                            }
                        }
                        if (selectedValue.Length < 1)
                        {
                            // With no flag ticked, the _2021 resource text is shown instead of an
                            // empty summary.
                            selectedValue = Core.Properties.Resources._2021;
                        }
                        // The summary string is set after construction through a cast, because
                        // itemModel is typed as the base model.
                        itemModel = new SetupBoolArrayItemModel()
                        {
                            Title = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", item.LangIndex)),
                            Help = Core.Properties.Resources.ResourceManager.GetString(string.Format("_{0}", item.HelpIndex)),
                            Parameter = string.Format("{0}", item.Parameter),
                            StepIndex = _steps.ToList().IndexOf(step),
                            BoolArray = collection,
                            DefaultValue = boolPoint.defaultValue,
                            SetupItemValue = boolPoint.isOn,
                            DefaultValueString = string.Format("{0}", boolPoint.defaultValue),
                        };
                        (itemModel as SetupBoolArrayItemModel).SelectedSetupValueString = selectedValue;
                    }
                }

                // The model is added even if no branch matched, in which case it is null. This
                // keeps positions aligned with step indexes.
                _setupCollection.Add(itemModel);
            }
        }

        /// <summary>
        /// Returns the shared static list itself, not a copy. It is null until FillAdvancedList has
        /// run.
        /// </summary>
        public IEnumerable<SetupBaseItemModel> GetAdvancedCollection()
        {
            // A later FillAdvancedList assigns a new list, so a caller holding this reference
            // keeps the old one. UpdateAdvancedList, UpdateIndex and ChangeValue change this list
            // and its models in place, so the caller sees those changes.
            return _setupCollection;
        }

        #endregion
    }

}
