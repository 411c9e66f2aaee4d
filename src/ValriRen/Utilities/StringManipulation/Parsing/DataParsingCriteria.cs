namespace ValriRen.Utilities.StringManipulation.Parsing
{
    /// <summary>
    /// The parse actions of DataParsing. The values run from 0 in declaration order, because
    /// DataParsing.GetParseAction casts a position in Enum.GetValues back to this type.
    /// </summary>
    public enum DataParseActions
    {
        Undefined,
        SplitAt,
        ReplaceWith,
        IfContainsSend,
        InsertAtBeginning,
        AppendToEnd,
        ExtractWithEndWith,
        ExtractWithEndWithLength,
        InsertAtPosition,
        ExtraxtAtPositionEndWithLength
    }

    /// <summary>
    /// One step of the DataParsing pipeline: the action and its two values.
    /// </summary>
    public class DataParsingCriteria
    {
        public bool Enabled { get; set; }
        public DataParseActions ParseAction { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
    }
}
