#pragma warning disable 1591

/// <summary>
/// UserControls_TA_uc_LevelsModify class.
/// </summary>
/// <remarks>
/// Auto-generated class.
/// </remarks>
public partial class UserControls_TA_uc_LevelsModify {
    public UserControls_TA_uc_LevelsModify() {
    }
    
    /// <summary>
    /// Profile property.
    /// </summary>
    /// <remarks>
    /// Auto-generated property.
    /// </remarks>
    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    /// ApplicationInstance property.
    /// </summary>
    /// <remarks>
    /// Auto-generated property.
    /// </remarks>
    protected new global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
}
#pragma warning restore 1591
