namespace ServiceTechnician.PELROTRAServices {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void HelloWorldCompletedEventHandler(object sender, HelloWorldCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetTertiaryDefectMasterCompletedEventHandler(object sender, GetTertiaryDefectMasterCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetTertiaryDefectDetailsCompletedEventHandler(object sender, GetTertiaryDefectDetailsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetSecondaryDefectMasterCompletedEventHandler(object sender, GetSecondaryDefectMasterCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetSecondaryDefectCompletedEventHandler(object sender, GetSecondaryDefectCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetPrimaryDefectMasterCompletedEventHandler(object sender, GetPrimaryDefectMasterCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetPrimaryDefectCompletedEventHandler(object sender, GetPrimaryDefectCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetExclusiveItemMasterCompletedEventHandler(object sender, GetExclusiveItemMasterCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void InsertImageCompletedEventHandler(object sender, InsertImageCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void InsertProductDetailsCompletedEventHandler(object sender, InsertProductDetailsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void InsertCustomerDetailsCompletedEventHandler(object sender, InsertCustomerDetailsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void InsertComplaintDetailsCompletedEventHandler(object sender, InsertComplaintDetailsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void InsertTechCallDetailsCompletedEventHandler(object sender, InsertTechCallDetailsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetWarrantyStatusCompletedEventHandler(object sender, GetWarrantyStatusCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void SearchCustomerCompletedEventHandler(object sender, SearchCustomerCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void PELROTRA_FetchComplaindetailsCompletedEventHandler(object sender, PELROTRA_FetchComplaindetailsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetVersionDetailsCompletedEventHandler(object sender, GetVersionDetailsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void MaxCOMPLAINTPRODUCTIDCompletedEventHandler(object sender, MaxCOMPLAINTPRODUCTIDCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void CustomFetchQueryCompletedEventHandler(object sender, CustomFetchQueryCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void FetchCallTypeCompletedEventHandler(object sender, FetchCallTypeCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void FetchCallTypeForCustomerCompletedEventHandler(object sender, FetchCallTypeForCustomerCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void FetchCustomerDetailsCompletedEventHandler(object sender, FetchCustomerDetailsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void ReGenerateSecretCodeCompletedEventHandler(object sender, ReGenerateSecretCodeCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void PELROTRA_GetStateCompletedEventHandler(object sender, PELROTRA_GetStateCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetVendorNoCompletedEventHandler(object sender, GetVendorNoCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void FetchPincodeCompletedEventHandler(object sender, FetchPincodeCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetComplaintListCompletedEventHandler(object sender, GetComplaintListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GetClosureIDCompletedEventHandler(object sender, GetClosureIDCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void PELROTRA_SMS_WebserviceCompletedEventHandler(object sender, PELROTRA_SMS_WebserviceCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void AuthenticateMobileCompletedEventHandler(object sender, AuthenticateMobileCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void GenerateOTPCompletedEventHandler(object sender, GenerateOTPCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XamarinStudio", "4.0.0.0")]
    public delegate void FetchVendorNumberCompletedEventHandler(object sender, FetchVendorNumberCompletedEventArgs e);
}
