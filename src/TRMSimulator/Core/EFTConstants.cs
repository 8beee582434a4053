namespace TRMSimulator
{
    /// <summary>
    /// Pay at table: terminal status of a POS action request (EFTmsgValues.PARTRMStatus)
    /// </summary>
    public enum EFT_T_CTL_STATUS
    {
        CTL_WAIT_FOR_ACTOR_INFO = 6001,
        CTL_WAIT_FOR_TOTAL = 6101,
        CTL_WAIT_FOR_REFERENZ = 6102,
    }

    /// <summary>
    /// Pay at table: request type of a POS action request (EFTmsgValues.PARReqType)
    /// </summary>
    public enum EFT_T_PAR_REQ_TYPE
    {
        PAR_REQ_TYPE_IDENTIFICATION = 9911,
        PAR_REQ_TYPE_UNLOCK_WAITER = 9912,
        PAR_REQ_TYPE_SPLIT_BILL = 8902,
    }

    public enum tmsg_flags
    {
        TMSG_OFF = 0,
    }

    /// <summary>
    /// Track data that the ECR sends with an amount message (VEZ_AMOUNT.trackPresence)
    /// </summary>
    public enum tmsg_tpresence
    {
        VEZ_TP_ECR = 0,
        VEZ_TP_ECR_TRK2 = 1,
        VEZ_TP_BOTH = 2,
    }

    public enum EFT_DCC_FLAG
    {
        EFT_DCC_UNUSED = 0,
        EFT_DCC_USED = 1,
    }

    /// <summary>
    /// Balance reply types as EFTDriver sets EFTmsgValues.balanceReplyType
    /// </summary>
    public enum EFT_BALR
    {
        EFT_BALR_APPROVED = 0,
        EFT_BALR_PURCHASE_NEEDED = 1,
        EFT_BALR_PARTIAL_WAITING = 2,
    }

    /// <summary>
    /// Balance request types as EFTDriver reads EFTmsgValues.balanceRequestType
    /// </summary>
    public enum EFT_BALRQ
    {
        EFT_BALRQ_PARTIAL_LAST = 1,
    }
}
