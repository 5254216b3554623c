namespace LansaTra.WW.Models.Enums
{
    /// <summary>The document management system that the licence's product code gives.</summary>
    public enum DocMgmtEnum
    {
        NoneInstalled,
        DocuWareInstalled,
        DocuWareNotInstalled,
        DocStarInstalled
    }

    public enum ApprovalTypeEnum
    {
        Simple
    }

    /// <summary>How the approved flag of a submitted batch's entries starts.</summary>
    public enum DefaultApprovalStatus
    {
        NotApproved,
        Approved,
        ApprovedUpToAmount
    }
}
