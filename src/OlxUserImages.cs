/*
 * Holds one user image entry, an external id, a numeric id, a height and a URL string, filled by
 * Newtonsoft.Json through the snake_case property names and stored without checks.
 */
using System.Diagnostics;
using Newtonsoft.Json;

namespace Obsalin
{
    public class OlxUserImages
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _externalId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _height;

        /// <summary>
        /// The id is a long, so values beyond Int32 range still fit; a missing id or height reads
        /// as 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long _id;

        /// <summary>
        /// url is kept as the given text, not as a Uri, so it may be null, relative or malformed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _url;

        public string external_id
        {
            get
            {
                return this._externalId;
            }
            set
            {
                this._externalId = value;
            }
        }

        public int height
        {
            get
            {
                return this._height;
            }
            set
            {
                this._height = value;
            }
        }

        public long id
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

        public string url
        {
            get
            {
                return this._url;
            }
            set
            {
                this._url = value;
            }
        }
    }

}
