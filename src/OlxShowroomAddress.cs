/*
 * Holds one showroom address as plain strings, filled by Newtonsoft.Json through the public
 * property setters and read back through the getters, with no value parsed or checked. Each
 * private field is hidden from the debugger, so a watch window shows each value once, under its
 * property name. Instances are reached through OlxUserData.showroom_address.
 */
using System.Diagnostics;
using Newtonsoft.Json;

namespace Obsalin
{
    /// <summary>
    /// Property names, with their mixed case as they stand, are the JSON keys written on
    /// serialization; when reading, Newtonsoft.Json matches keys to them case-insensitively, so a
    /// "pincode" key also fills Pincode.
    /// </summary>
    public class OlxShowroomAddress
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _pincode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _addressLine1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _addressLine2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _locality;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _city;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _state;
        /// <summary>
        /// Coordinates stay strings, so "12.97" is kept exactly as sent; callers must parse them
        /// themselves and handle null or non-numeric text.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _latitude;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _longitude;

        /// <summary>
        /// A key missing from the JSON leaves its property null, and every setter stores null or
        /// empty strings unchanged.
        /// </summary>
        public string Pincode
        {
            get
            {
                return this._pincode;
            }
            set
            {
                this._pincode = value;
            }
        }

        public string addressLine1
        {
            get
            {
                return this._addressLine1;
            }
            set
            {
                this._addressLine1 = value;
            }
        }

        public string addressLine2
        {
            get
            {
                return this._addressLine2;
            }
            set
            {
                this._addressLine2 = value;
            }
        }

        public string locality
        {
            get
            {
                return this._locality;
            }
            set
            {
                this._locality = value;
            }
        }

        public string city
        {
            get
            {
                return this._city;
            }
            set
            {
                this._city = value;
            }
        }

        public string state
        {
            get
            {
                return this._state;
            }
            set
            {
                this._state = value;
            }
        }

        public string latitude
        {
            get
            {
                return this._latitude;
            }
            set
            {
                this._latitude = value;
            }
        }

        public string longitude
        {
            get
            {
                return this._longitude;
            }
            set
            {
                this._longitude = value;
            }
        }
    }
}
