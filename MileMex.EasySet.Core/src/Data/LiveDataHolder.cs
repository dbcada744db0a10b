using System;
using System.Collections.Concurrent;
using System.Linq;

namespace MileMex.EasySet.Core.Data
{
    /// <summary>
    /// A container class that holds data points from a live device. Does not write to a file for you. Maximum holding size is 17280 data points.
    /// </summary>
	public class LiveDataHolder
	{

        // Data holding mechanism
        private ConcurrentQueue<Datum> values;
        /// <summary>
        /// Maximum number of points kept in the queue. It is either small (720) or large (17280),
        /// and Add trims the queue down to it after each enqueue.
        /// </summary>
        private int queueSize;

        /// <summary>
        /// The minimum Datum contained in this container
        /// </summary>
        private Datum min;
        /// <summary>
        /// The maximum Datum contained in this container. 
        /// </summary>
        private Datum max;

        /// <summary>
        /// The most recent Datum recieved by this container.
        /// </summary>
        private Datum mostRecent;

        /// <summary>
        /// The average value of the Datum objects in this container.
        /// </summary>
        private float average;

        /// <summary>
        /// Running sum of the Values in the queue. Points are added here and subtracted when
        /// dequeued, so average never needs a rescan.
        /// </summary>
        private float total;
        private int totalNumber;

        /// <summary>
        /// Guards the queue and the min, max, total and average kept with it. The mostRecent update
        /// in Add happens outside this lock.
        /// </summary>
        private object thisLock = new object();

        /// <summary>
        /// Default empty constructor for a DataHolder object
        /// </summary>
		public LiveDataHolder()
		{
            // Placeholder min and max at zero. The first Add overwrites both, because totalNumber
            // is still zero then.
            min = new Datum() { Value = 0, Time = DateTime.Now };
            max = new Datum() { Value = 0, Time = DateTime.Now };
            mostRecent = new Datum();
            average = 0;
            total = 0;
            totalNumber = 0;
            values = new ConcurrentQueue<Datum>();

            // A new holder keeps up to 17280 points until SetShortTrend is called.
            queueSize = large; // set default to long trend
        }

        /// <summary>
        /// Adds a new Datum object to the DataHolder
        /// Will recalculate Min,Max and Average of the container
        /// Will drop an older data value once the container is full
        /// </summary>
        /// <param name="newValue">The Value of the new Datum</param>
        /// <param name="newTime">The Time of the new Datum</param>
        public void Add(float newValue, DateTime newTime)
        {
            Datum newDatum = new Datum { Value = newValue, Time = newTime };
            mostRecent = newDatum;

            lock (thisLock)
            {
                // Without this step the zero placeholders would stay as min or max. A first reading
                // of 5 would never replace a placeholder max that is already 0.
                if(totalNumber == 0) 
                { // If first point, set min and max
                    min = newDatum;
                    max = newDatum;
                }

                // This check runs before the oldest point is dropped. A new extreme is recorded
                // even if the queue is full.
                if (newValue > max.Value)
                { // Check for max or min, set new value
                    max = newDatum;
                }
                else if (newValue < min.Value)
                { // Check for max or min, set new value
                    min = newDatum;
                }

                values.Enqueue(newDatum); // Enqueue new point
                Datum removedDatum = new Datum();

                // This is a loop and not a single dequeue, so the queue also shrinks if it is over
                // queueSize for any other reason.
                while (values.Count > queueSize)
                {
                    values.TryDequeue(out removedDatum); // Dequeue last point
                    // total and totalNumber still exclude the new point here. It is added to them
                    // only after the loop.
                    total -= removedDatum.Value; // Adjust total for average calculation
                    totalNumber--; // Adjust total points for average calculation

                    // Min and max are matched to a removed point by Time and not by reference. Two
                    // points with the same Time count as the same point here.
                    if (removedDatum.Time.Equals(min.Time))
                    { // if removed datum was min, recalculate
                        // Rescanning the queue costs O(n) for each ElementAt call on a
                        // ConcurrentQueue, so the whole rescan is O(n²) on a 17280-point queue.
                        min = values.ElementAt(0);
                        for (int i = 0; i < values.Count; i++)
                        {
                            if (values.ElementAt(i).Value < min.Value)
                            {
                                min = values.ElementAt(i);
                            }
                        }
                    }
                    else if (removedDatum.Time.Equals(max.Time))
                    { // if removed datum was max, recalculate
                        max = values.ElementAt(0);
                        for (int i = 0; i < values.Count; i++)
                        {
                            if (values.ElementAt(i).Value > max.Value)
                            {
                                max = values.ElementAt(i);
                            }
                        }
                    }
                }
                total = total + newValue; // adjust total for average calculation
                totalNumber++; // adjust toatl points for average calculation

                // totalNumber is at least 1 here, so this division is never by zero. For example,
                // with values 2, 4 and 6, total is 12, totalNumber is 3 and average is 4.
                average = total / totalNumber; // calculate new average
            }
        }

        /// <summary>
        /// Adds a range of values as points in this Container.
        /// Will replace times by subtracting 5 second intervals backwards from the current time, i.e. the first value is at the current time, and each following value is 5 seconds earlier than the one before it.
        /// </summary>
        /// <param name="timelessValues">An array of values to be added, in 'time' order, where the time has yet to be generated</param>
        public void AddAll(float[] timelessValues)
        {
            DateTime[] times = new DateTime[timelessValues.Length];
            for(int i=0; i<timelessValues.Length;i++)
            {
                // Index 0 gets the current time and index i gets i*5 seconds earlier. With three
                // values the times are now, now-5s and now-10s. DateTime.Now is read again on each
                // pass.
                times[i] = DateTime.Now.Subtract(new TimeSpan(0,0,i*5));
            }

            AddAll(timelessValues, times);
        }

        /// <summary>
        /// Adds a range of points in the form of float values and DateTime stamps. Array lengths automatically handled, in case of differing array sizes. The smallest Array size is used.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="times"></param>
        public void AddAll(float[] values, DateTime[] times)
        {
            int minPoints = 0;
            // Extra entries in the longer array are ignored. For example, 10 values with 8 times
            // give 8 points.
            if (values.Length > times.Length)
            {
                minPoints = times.Length;
            }
            else
            {
                minPoints = values.Length;
            }

            Datum[] newValues = new Datum[minPoints];
            for (int i = 0; i < minPoints; i++)
            {
                newValues[i] = new Datum
                {
                    Value = values[i],
                    Time = times[i]
                };
            }

            AddAll(newValues);
        }

        /// <summary>
        /// Adds a range of data points to the Container. NOTE: this will delete old data, so this should only be used in the case where the DataHolder is supposed to be a historical dataset.
        /// </summary>
        /// <param name="newValues">The array of new Datum points to use as the data set</param>
        public void AddAll(Datum[] newValues)
        {
            // An empty set leaves the container empty.
            if (newValues.Length == 0)
            {
                Reset();
                return;
            }
            total = 0;
            totalNumber = 0;
            min = newValues[0];
            max = newValues[0];
            mostRecent = newValues[0];

            values = new ConcurrentQueue<Datum>(); // make a new queue

            int newAmount = 0;
            // Only the first queueSize entries of newValues are kept. Later entries are dropped.
            if (newValues.Length > queueSize)
            {
                newAmount = queueSize;
            }
            else
            {
                newAmount = newValues.Length;
            }

            // Add the data, making sure to keep calculations up to date
            for (int i = newAmount - 1; i > -1; i--)
            {
                Datum newDatum = newValues[i];

                values.Enqueue(newDatum);

                total = total + newDatum.Value;
                totalNumber++;

                if (min.Value > newDatum.Value)
                {
                    min = newDatum;
                }
                else if (max.Value < newDatum.Value)
                {
                    max = newDatum;
                }
            }
            // newAmount is at least 1 after the empty check above, so this division is never by
            // zero.
            average = total / totalNumber;
        }

        /// <summary>
        /// Gets all the Datum objects in this container.
        /// </summary>
        /// <returns>An array container all the Datum objects in this container.</returns>
        public Datum[] GetAll()
        {
            Datum[] data;
            // The snapshot is taken under the lock, so it cannot observe a trim in progress in Add
            // or SetShortTrend.
            lock (thisLock)
            {
                data = values.ToArray();
            }
            return data;
        }

        /// <summary>
        /// Gets the max in this container.
        /// </summary>
        /// <returns>The Datum with the maximum Value in this container.</returns>
        public Datum GetMax()
        {
            return max;
        }

        /// <summary>
        /// Gets the min in this container.
        /// </summary>
        /// <returns>The Datum with the minimum Value in this container.</returns>
        public Datum GetMin()
        {
            return min;
        }

        /// <summary>
        /// Gets the average of the Values in this container.
        /// </summary>
        /// <returns>The average Value of the Datum objects in this container.</returns>
        public float GetAverage()
        {
            return average;
        }

        /// <summary>
        /// Resets this container of all Datum objects.
        /// </summary>
        public void Reset()
        {
            lock (thisLock)
            {
                values = new ConcurrentQueue<Datum>();
                // Min and max go back to the zero placeholders so that the next Add reseeds them.
                // mostRecent keeps the last Datum.
                max = new Datum() { Value = 0, Time = DateTime.Now };
                min = new Datum() { Value = 0, Time = DateTime.Now };
                totalNumber = 0;
                total = 0;
                average = 0;
            }
        }

        /// <summary>
        /// Gets the Datum object who was most recently added to the container.
        /// </summary>
        /// <returns>The most recently added Datum object.</returns>
        public Datum GetMostRecent()
        {
            return mostRecent;
        }

        /// <summary>
        /// Sets the trending length to 17280, thus making it save about 1 day of data.
        /// </summary>
        public void SetLongTrend()
        {
            queueSize = large;
        }

        /// <summary>
        /// Sets the trending length to 720, thus being about 1 hour of trending. Will dequeue data from the current saved data in order to make it back to that size.
        /// </summary>
        public void SetShortTrend()
        {
            // This trims and recalculates in the same way as Add, and it removes the oldest points
            // first.
            lock(thisLock)
            {
                Datum removedDatum = new Datum();
                while (values.Count > small)
                {
                    values.TryDequeue(out removedDatum);
                    total -= removedDatum.Value;
                    totalNumber--;
                    average = total / totalNumber;
                    if (removedDatum.Time.Equals(min.Time))
                    { // if removed datum was min, recalculate
                        min = values.ElementAt(0);
                        for (int i = 0; i < values.Count; i++)
                        {
                            if (values.ElementAt(i).Value < min.Value)
                            {
                                min = values.ElementAt(i);
                            }
                        }
                    }
                    else if (removedDatum.Time.Equals(max.Time))
                    { // if removed datum was max, recalculate
                        max = values.ElementAt(0);
                        for (int i = 0; i < values.Count; i++)
                        {
                            if (values.ElementAt(i).Value > max.Value)
                            {
                                max = values.ElementAt(i);
                            }
                        }
                    }
                }
            }
            // queueSize is set only after the trim. SetLongTrend only raises the limit and never
            // restores points that were dropped.
            queueSize = small;
        }

        private const int small = 720;
        private const int large = 17280;
	}
}
