namespace MileMex.EasySet.Core.Communications
{
    public enum IOAction: int
    {
        /// <summary>
        /// Zero makes default(IOAction) mean None; the later actions follow as 1 to 4.
        /// </summary>
        None = 0,
        NewMeta,
        ReadMeta,
        RetainMeta,
        TransferMeta,
        /// <summary>
        /// The steps of the IP link's ReadOptions and WriteOptions follow as 5 to 9.
        /// </summary>
        WriteAndRead,
        CopyReceived,
        WaitForReceive,
        Write,
        CopyToSend
    }
}
