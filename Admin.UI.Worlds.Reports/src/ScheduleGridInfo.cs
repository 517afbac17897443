/*
 * Pairs a scheduled-report time unit with an integer interval, both of which can be changed after
 * construction, and orders instances through IComparable by unit first and then by interval.
 */
using System;
using Caltavex.Common.Reporting;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
    public class ScheduleGridInfo : IComparable
    {
        private ScheduledReportsTimeUnits _timeUnit;
        private int _timeinterval;

        public ScheduleGridInfo( ScheduledReportsTimeUnits unit, int interval )
        {
            _timeUnit = unit;
            _timeinterval = interval;
        }

        public ScheduledReportsTimeUnits TimeUnit {
            get {
                return _timeUnit;
            }
            set {
                _timeUnit = value;
            }
        }

        public int TimeInterval {
            get {
                return _timeinterval;
            }
            set {
                _timeinterval = value;
            }
        }

        public int CompareTo( Object obj )
        {
            if( obj is ScheduleGridInfo )
            {
                ScheduleGridInfo temp = ( ScheduleGridInfo )obj;

                // Time units are compared by their enum values, so a larger unit sorts after any
                // interval of a smaller one.
                if( _timeUnit > temp.TimeUnit )
                    return 1;

                if( _timeUnit == temp.TimeUnit )
                {
                    if( _timeinterval > temp.TimeInterval )
                        return 1;
                    if( _timeinterval == temp.TimeInterval )
                        return 0;
                }

                // Reached when the unit is smaller, or the units match and the interval is
                // smaller; for example, the same unit with intervals 5 and 10 gives -1.
                return -1;        
            }

            // A null argument also ends up here, because the type check fails for null.
            throw new ArgumentException( "Input object is not a ScheduleGridInfo" );
        }
    }
}
