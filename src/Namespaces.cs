// Namespaces that the code names in using lines and that hold nothing here.
namespace IXRANEX.Managed.Controls { }
namespace IXRANEX.Managed.Forms { }
namespace IXRANEX.Managed.ExceptionMessage { }
namespace IXRANEX.Managed.Parameterization { }
namespace IXRANEX.Managed.Backup { }
namespace IXRANEX.Managed.Callback { }
namespace IXRANEX.Managed.Linker.Lib { }
namespace IXRANEX.Managed.Linker.Framework { }
namespace VMHist { }
