namespace Brarovo.Front.Api.Data.View
{
    /// <summary>
    /// What a dialog returns; null when it was cancelled.
    /// </summary>
    public abstract class InputDialogResult
    {
    }

    public sealed class StringInputDialogResult : InputDialogResult
    {
        public StringInputDialogResult(string result)
        {
            Result = result;
        }

        public string Result { get; }
    }
}
