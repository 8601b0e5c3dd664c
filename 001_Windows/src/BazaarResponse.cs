/// <summary>
/// Holds the outcome of an operation: a success flag, an optional message and, in the generic
/// subclass, a typed body. All of them are set only through constructors, so a response cannot
/// change after it is built.
/// </summary>
public abstract class BazaarResponse
{
    private string _message;
    public bool Successful { get; private set; }

    public string Message
    {
        get
        {
            return this._message;
        }
        private set
        {
            this._message = value;
        }
    }

    protected BazaarResponse(string message, bool successful)
    {
        this.Message = message;
        this.Successful = successful;
    }

    /// <summary>
    /// Used when there is no message, so Message stays null.
    /// </summary>
    protected BazaarResponse(bool successful) : this(null, successful)
    {
    }
}
public class BazaarResponse<T> : BazaarResponse where T : class
{
    public T Body { get; private set; }

    public BazaarResponse(string message, T body, bool successful) : base(message, successful)
    {
        this.Body = body;
    }

    public BazaarResponse(T body, bool successful) : this(null, body, successful)
    {
    }

    /// <summary>
    /// T must be a reference type, so default(T) leaves Body null on every error.
    /// </summary>
    public static BazaarResponse<T> Error(string message)
    {
        return new BazaarResponse<T>(message, default(T), false);
    }

    /// <summary>
    /// The two-argument constructor passes a null message, so a successful response carries no
    /// Message.
    /// </summary>
    public static BazaarResponse<T> Success(T body)
    {
        return new BazaarResponse<T>(body, true);
    }
}
