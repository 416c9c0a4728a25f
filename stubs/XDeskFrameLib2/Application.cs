// Stand-in for torneTec.XDeskFrameLib2 (the desktop frame's application object, not available): only the types src names.
using System.Runtime.InteropServices;

namespace torneTec.XDeskFrameLib2;

public interface _Application { }

/// <summary>The service id under which the frame's application object is registered.</summary>
[Guid("da186d2b-74cc-44a8-8d3e-5ee7c3ee87a1")]
public interface IXFApplication : _Application { }
