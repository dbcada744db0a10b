/*
 * Wraps one program item, picked by id from the controller's item list, and forwards name, note
 * and live-data requests for that item's point. Live-data statistics and resets go through the
 * shared LiveDataManager. Each request is addressed by an Objects value chosen from the point's
 * runtime type name, plus the point's Index. Renaming updates the point before the cached item and
 * then raises a static event, so listeners hear renames from every instance. The item is fixed at
 * construction and used by all later calls.
 */
using System;
using System.Linq;
using MileMex.EasySet.Core.Hardware;
using MileMex.EasySet.WindowsDesktop.Models;

namespace MileMex.EasySet.WindowsDesktop.Services
{
    public class SummaryService
    {
        public string Name { get { return _currentItem.Name; } }
        public string SubName { get { return _currentItem.SubName; } }
        public Guid Id { get { return _currentItem.Id; } }
        /// <summary>
        /// Set once in the constructor; every property and method reaches the point through it.
        /// </summary>
        private ProgramItem _currentItem;
        /// <summary>
        /// Static, so handlers are shared by all instances; the sender identifies which service
        /// raised it.
        /// </summary>
        public static event EventHandler OnNameChanged;
        public static event EventHandler OnLiveDataChanged;
        public static event EventHandler OnChartChanged;


        public SummaryService(Guid id)
        {
            // First throws InvalidOperationException when no item has this id, so construction
            // fails instead of producing a service without an item.
            _currentItem = CurrentController
                            .GetAllItems()
                            .First(c => c.Id == id);
        }

        public void ChangeSubName(string newName)
        {
            // A null or empty name, or an unchanged one, does nothing and raises no event. Equals
            // compares ordinally and case-sensitively, so changing "Fan" to "fan" counts as a
            // change.
            if (!string.IsNullOrEmpty(newName) && !_currentItem.SubName.Equals(newName))
            {
                // The point is renamed before the cached SubName, so both agree by the time
                // OnNameChanged handlers run.
                _currentItem.Point.SetName(newName);
                _currentItem.SubName = newName;

                if (OnNameChanged != null)
                {
                    OnNameChanged.Invoke(this, new EventArgs());
                }
            }
        }

        public LiveDataModel GetLiveData()
        {

            // If the point's type name matches no case, this empty model is returned rather than
            // null.
            var result = new LiveDataModel();
            try
            {
                // Matches the exact runtime class name, so a subclass with a different name falls
                // through every case.
                switch (_currentItem.Point.GetType().Name)
                {
                    case ("AO"):
                        result = getLiveData(Objects.AO);
                        break;
                    case ("BO"):
                        result = getLiveData(Objects.BO);
                        break;
                    case ("CL"):
                        result = getLiveData(Objects.CL);
                        break;
                    case ("FAN"):
                        result = getLiveData(Objects.FAN);
                        break;
                    case ("UI"):
                        result = getLiveData(Objects.UI);
                        break;
                    case ("VI"):
                        result = getLiveData(Objects.VI);
                        break;
                }
            }
            // With no statistics to give (e.g. no sample yet) null is returned, so no values are
            // shown instead of zeros.
            catch { result = null; }

            return result;
        }

        public void ResetLiveData()
        {
            try
            {
                // Uses the same type-name mapping as GetLiveData; unmatched types and any
                // exception are silently ignored.
                switch (_currentItem.Point.GetType().Name)
                {
                    case ("AO"):
                        reset(Objects.AO);
                        break;
                    case ("BO"):
                        reset(Objects.BO);
                        break;
                    case ("CL"):
                        reset(Objects.CL);
                        break;
                    case ("FAN"):
                        reset(Objects.FAN);
                        break;
                    case ("UI"):
                        reset(Objects.UI);
                        break;
                    case ("VI"):
                        reset(Objects.VI);
                        break;
                }
            }
            catch { }
        }

        public Object GetSummaryModel()
        {
            return null;
        }

        public bool StartLiveData()
        {
            // The flag returned by the manager's startData(true) is passed straight back to the
            // caller.
            return CurrentController
                .ContentController
                .VectorComms
                .LiveDataManager
                .startData(true);
        }

        public void StopLiveData()
        {
            CurrentController
                .ContentController
                .VectorComms
                .LiveDataManager
                .stopData();
        }

        public string GetNote()
        {
            return _currentItem.Point.GetNotes() ;
        }

        public bool SetNote(string note)
        {
            // Returns the point's own success flag unchanged.
            return _currentItem.Point.SetNotes(note);
        }

        private void reset(Objects type)
        {
            CurrentController
                .ContentController
                .VectorComms
                .LiveDataManager
                .reset(type, _currentItem.Point.Index);
        }
        private float getMostRecent(Objects type)
        {
            return CurrentController
                .ContentController
                .VectorComms
                .LiveDataManager
                .getMostRecent(type, _currentItem.Point.Index)
                .Value;
        }

        private float getMax(Objects type)
        {
            return CurrentController
                .ContentController
                .VectorComms
                .LiveDataManager
                .getMax(type, _currentItem.Point.Index)
                .Value;
        }

        private float getMin(Objects type)
        {
            return CurrentController
                .ContentController
                .VectorComms
                .LiveDataManager
                .getMin(type, _currentItem.Point.Index)
                .Value;
        }

        /// <summary>
        /// Unlike the other three getters, the manager's result is used as returned, with no .Value
        /// unwrap.
        /// </summary>
        private float getAverage(Objects type)
        {
            return CurrentController
                .ContentController
                .VectorComms
                .LiveDataManager
                .getAverage(type, _currentItem.Point.Index);
        }

        /// <summary>
        /// Makes four separate manager calls, so the values may come from different moments. An
        /// exception from any of them propagates to GetLiveData's catch, which turns the whole
        /// model into null.
        /// </summary>
        private LiveDataModel getLiveData(Objects type)
        {
            return new LiveDataModel()
            {
                Average = getAverage(type),
                MostRecent = getMostRecent(type),
                Max = getMax(type),
                Min = getMin(type)
            };
        }

    }
}
