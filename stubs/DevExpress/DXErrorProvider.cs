// Stand-in for DevExpress.XtraEditors.DXErrorProvider (DevExpress WinForms, not available): the error-info contract view models implement.
namespace DevExpress.XtraEditors.DXErrorProvider;

/// <summary>Severity of an error reported through <see cref="IDXDataErrorInfo"/>.</summary>
public enum ErrorType { None, Information, Critical }

/// <summary>Filled in by an <see cref="IDXDataErrorInfo"/> object; empty text means no error.</summary>
public class ErrorInfo
{
    public string ErrorText { get; set; } = string.Empty;
    public ErrorType ErrorType { get; set; }
}

/// <summary>Implemented by objects that report errors for themselves and for single properties (GetError, GetPropertyError;
/// DevExpress's grid calls them, the XGrid stand-in does not).</summary>
public interface IDXDataErrorInfo { }
