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

namespace LansaTra.WW.Models.Enums
{
    public enum AuditReportType
    {
        Summary,
        Detail
    }

    /// <summary>AP batch types, as the ERP numbers them.</summary>
    public enum BatchType
    {
        Entered = 1,
        Imported,
        Generated,
        System,
        External
    }

    /// <summary>The status of a batch: Open as the ERP has it, OpenAndApproved once its approval is complete.</summary>
    public enum BatchStatus
    {
        Open = 1,
        OpenAndApproved,
        ReadyToPost,
        Posted,
        InProgress
    }
}
