namespace Assets.Scripts.PowerUpEnums
{
    /// <summary>
    /// Names of the store result boards created inside InfoBox.
    /// </summary>
    public enum StoreErrorBoardEnum
    {
        SuccessBoard,
        ErrorBoard
    }
}
