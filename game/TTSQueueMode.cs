/// <summary>Defines flush mode of tts queue.</summary>
public enum TTSQueueMode : int
{
    /// <summary>Flushes the queue.</summary>
    Flush = 0,

    /// <summary>Adds item to queue.</summary>
    Add = 1,
}
