namespace Einvoince.Domain
{
    // LogProcess.Action codes: 1 undo TB03, 2 undo cancel -> signed, 3 undo signed -> unsigned,
    // 4 template approved -> not approved, 5 template not approved -> approved,
    // 6 adjustment link, 7 replacement link.

    public enum ActionLog
    {
        ChuyenDenTrinhKy = 4,
        PheDuyetMauSo = 5
    }

    public enum LogAction
    {
        RollBack = 3
    }

    public enum ActionType
    {
        AdjustReplaceMap = 6
    }

    public enum LogTypeCode
    {
        ConvertMonth = 7
    }
}
