namespace DraviBex.Common
{
    /// <summary>
    /// The result of a call: a value, or an error code (HasError above 0) with its message.
    /// </summary>
    public class ReturnValue
    {
        /// <summary>
        /// 0 means success; the value constructor leaves Message empty.
        /// </summary>
        public int HasError = 0;
        public string Message = string.Empty;
        public object Value = null;

        public ReturnValue(object value)
        {
            Value = value;
        }

        /// <summary>
        /// Value stays null.
        /// </summary>
        public ReturnValue(int hasError, string message)
        {
            HasError = hasError;
            Message = message;
        }
    }
}
