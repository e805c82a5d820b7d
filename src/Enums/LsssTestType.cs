/*
 * Lists the test kinds a run can perform; values start at 1.
 */
using System.ComponentModel;

namespace GALMEZA.LSSS.Database.Enums;

/// <summary>
/// Defines the LSSS test type.
/// </summary>
public enum LsssTestType
{
    [Description("Electrical 120 VAC 6A")]
    Electrical_120VAC_6A  = 1,

    [Description("Electrical 24 VDC 4mA")]
    Electrical_24VDC_4mA  = 2,

    [Description("Electrical 24 VDC 100mA")]
    Electrical_24VDC_100mA = 3,

    /// <summary>
    /// Only member without a Description attribute.
    /// </summary>
    Mechanical = 4,
}
