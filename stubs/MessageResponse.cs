// Stand-in for the licensing service's client library (not the real one): the answer to a request.
namespace LicenseClient
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// An answer of the licensing service: a status and the values that came with it.
    /// </summary>
    public class MessageResponse
    {
        #region fields

        /// <summary>
        /// The values of the answer.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageResponse"/> class: no answer yet.
        /// </summary>
        public MessageResponse()
            : this(MessageResponseStatus.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageResponse"/> class.
        /// </summary>
        /// <param name="status">The status of the answer.</param>
        internal MessageResponse(MessageResponseStatus status)
        {
            this.Status = status;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the status of the answer.
        /// </summary>
        public MessageResponseStatus Status { get; private set; }

        #endregion

        #region methods

        /// <summary>
        /// Gets the value stored under a key, or null.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The value, or null.</returns>
        public object GetValue(string key)
        {
            object value;
            return this.values.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Gets the value stored under a key as text, or null.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The text, or null.</returns>
        public string GetString(string key)
        {
            object value = this.GetValue(key);
            return value == null ? null : Convert.ToString(value);
        }

        /// <summary>
        /// Gets the value stored under a key as a number.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The number.</returns>
        public int GetInt(string key)
        {
            return Convert.ToInt32(this.GetValue(key));
        }

        /// <summary>
        /// Gets the value stored under a key as a value of an enumeration, or the default given.
        /// </summary>
        /// <typeparam name="T">The enumeration.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The value when the key holds none.</param>
        /// <returns>The value.</returns>
        public T GetEnum<T>(string key, T defaultValue) where T : struct
        {
            object value = this.GetValue(key);

            if (value == null)
                return defaultValue;

            if (value is string)
                return (T)Enum.Parse(typeof(T), (string)value, true);

            return (T)Enum.ToObject(typeof(T), Convert.ToInt32(value));
        }

        /// <summary>
        /// Gets the value stored under a key as an error category; where it holds none, the category that the status implies.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="status">The status of the answer.</param>
        /// <returns>The error category.</returns>
        public ErrorCategory GetEnum(string key, MessageResponseStatus status)
        {
            return this.GetEnum<ErrorCategory>(key, status.IsSuccess() ? ErrorCategory.None : ErrorCategory.Unknown);
        }

        /// <summary>
        /// Gets the list stored under a key, or null.
        /// </summary>
        /// <typeparam name="T">The type of the list's items.</typeparam>
        /// <param name="key">The key.</param>
        /// <returns>The list, or null.</returns>
        public List<T> GetObjectList<T>(string key)
        {
            return this.GetValue(key) as List<T>;
        }

        /// <summary>
        /// Stores a value under a key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        internal void SetValue(string key, object value)
        {
            this.values[key] = value;
        }

        #endregion

        /// <summary>
        /// An object inside an answer, as the values that make it.
        /// </summary>
        public class Formatter
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="Formatter"/> class.
            /// </summary>
            /// <param name="dictionary">The values of the object.</param>
            public Formatter(IDictionary dictionary)
            {
                this.Dictionary = dictionary;
            }

            /// <summary>
            /// Gets the values of the object.
            /// </summary>
            public IDictionary Dictionary { get; private set; }
        }
    }

    /// <summary>
    /// The answer to a request for a pool's administration options.
    /// </summary>
    public class AdminGetResponse : MessageResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdminGetResponse"/> class.
        /// </summary>
        /// <param name="status">The status of the answer.</param>
        /// <param name="options">The pool's options.</param>
        internal AdminGetResponse(MessageResponseStatus status, IDictionary options)
            : base(status)
        {
            this.Options = options;
        }

        /// <summary>
        /// Gets the pool's options.
        /// </summary>
        public IDictionary Options { get; private set; }
    }

    /// <summary>
    /// Reads the status of an answer.
    /// </summary>
    public static class MessageResponseStatusExtensions
    {
        /// <summary>
        /// Tells whether the status is a success.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns><c>true</c> for a success.</returns>
        public static bool IsSuccess(this MessageResponseStatus status)
        {
            return status == MessageResponseStatus.OK;
        }
    }
}
