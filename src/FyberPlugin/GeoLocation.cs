/*
 * Stores one latitude/longitude pair in two private fields. The Lat and Long properties and the
 * Set, Read and Fetch methods all read or write those same two fields, so a value written one way
 * is seen by every other.
 */
namespace FyberPlugin
{
    public class GeoLocation
    {
        /// <summary>
        /// Both default to 0.0 until set; no range check applies, so any double is stored as given.
        /// </summary>
        private double longitude;
        private double latitude;

        public double Lat
        {
            get
            {
                return latitude;
            }
            set
            {
                latitude = value;
            }
        }

        public void SetLatitude(double value)
        {
            latitude = value;
        }

        public double Long
        {
            get
            {
                return longitude;
            }
            set
            {
                longitude = value;
            }
        }

        public double ReadLongitude()
        {
            return longitude;
        }

        public void SetLongitude(double value)
        {
            longitude = value;
        }

        public double ReadLatitude()
        {
            return latitude;
        }

        public double FetchLongitude()
        {
            return longitude;
        }
    }
}
