/*
 * Describes one user profile read from JSON, nesting an array of OlxUserImages and a single
 * OlxShowroomAddress alongside scalar flags and strings. Newtonsoft.Json fills it through the
 * public setters, and each setter and getter only stores and returns its backing field, so no
 * value is checked here. Backing fields are hidden from the debugger, so only the snake_case
 * properties show. The images and showroom_address getters hand out the same array and object the
 * profile holds, not copies.
 */
using System.Diagnostics;
using Newtonsoft.Json;

namespace Obsalin
{
    public class OlxUserData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _about;

        /// <summary>
        /// Boolean fields default to false, so a key absent from the JSON reads the same as an
        /// explicit false, and callers cannot tell the two apart.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _anonymous;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _hasPhone;

        /// <summary>
        /// The user id is a 32-bit int while image ids are long; a JSON number beyond Int32 range
        /// makes Newtonsoft.Json throw during deserialization instead of wrapping.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _id;

        /// <summary>
        /// images and showroom_address stay null when their keys are missing or null, so readers
        /// must check before indexing or dereferencing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OlxUserImages[] _images;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isBanned;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isBusiness;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isPhoneVisible;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _lang;

        /// <summary>
        /// Typed as object, locations takes whatever JSON shape arrives; Newtonsoft.Json stores a
        /// JToken such as a JArray or JObject, or a plain value, so readers must inspect its
        /// runtime type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object _locations;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _nameProvided;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _phone;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OlxShowroomAddress _showroomAddress;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _verificationStatus;

        public string about
        {
            get
            {
                return this._about;
            }
            set
            {
                this._about = value;
            }
        }

        public bool anonymous
        {
            get
            {
                return this._anonymous;
            }
            set
            {
                this._anonymous = value;
            }
        }

        public bool has_phone
        {
            get
            {
                return this._hasPhone;
            }
            set
            {
                this._hasPhone = value;
            }
        }

        public int id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// The getter returns the stored array itself, so changing an element through it changes
        /// this profile too.
        /// </summary>
        public OlxUserImages[] images
        {
            get
            {
                return this._images;
            }
            set
            {
                this._images = value;
            }
        }

        public bool is_banned
        {
            get
            {
                return this._isBanned;
            }
            set
            {
                this._isBanned = value;
            }
        }

        public bool is_business
        {
            get
            {
                return this._isBusiness;
            }
            set
            {
                this._isBusiness = value;
            }
        }

        public bool is_phone_visible
        {
            get
            {
                return this._isPhoneVisible;
            }
            set
            {
                this._isPhoneVisible = value;
            }
        }

        public string lang
        {
            get
            {
                return this._lang;
            }
            set
            {
                this._lang = value;
            }
        }

        public object locations
        {
            get
            {
                return this._locations;
            }
            set
            {
                this._locations = value;
            }
        }

        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public bool name_provided
        {
            get
            {
                return this._nameProvided;
            }
            set
            {
                this._nameProvided = value;
            }
        }

        public string phone
        {
            get
            {
                return this._phone;
            }
            set
            {
                this._phone = value;
            }
        }

        public OlxShowroomAddress showroom_address
        {
            get
            {
                return this._showroomAddress;
            }
            set
            {
                this._showroomAddress = value;
            }
        }

        /// <summary>
        /// verification_status is kept as free text; no set of allowed values is enforced here.
        /// </summary>
        public string verification_status
        {
            get
            {
                return this._verificationStatus;
            }
            set
            {
                this._verificationStatus = value;
            }
        }
    }

}
