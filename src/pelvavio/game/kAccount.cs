namespace pelvavio.game
{
    /// <summary>
    /// Account message ids: the first field of each account message (_C from the client, _S from the server).
    /// </summary>
    public enum kAccount
    {
        kMessageAccount_GetMacAccountInfo_C = 1,
        kMessageAccount_MacAccountInfoNoti_S = 2,
        kMessageAccount_UploadScore_C = 3,
        kMessageAccount_UploadScoreNoti_S = 4,
    }
}
