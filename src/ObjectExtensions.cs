using System;

namespace Lannera.Afx.ComponentModel
{
    public static class ObjectExtensions
    {

        #region Public Methods

        /// <summary>
        /// Null stays null; anything else gives its ToString().
        /// </summary>
        public static string ToStringSafe(this object value)
        {
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// The exception's full text: type, message and stack trace, inner exceptions included.
        /// </summary>
        public static string ToStringComplete(this Exception ex)
        {
            return ex.ToString();
        }

        #endregion

    }
}
