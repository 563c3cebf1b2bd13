// Stand-in for the SmartFoxServer client's namespaces: the project names them in using lines and calls nothing of them.
namespace Sfs2X { internal static class Namespace { } }
namespace Sfs2X.Core { internal static class Namespace { } }
namespace Sfs2X.Logging { internal static class Namespace { } }
namespace Sfs2X.Util { internal static class Namespace { } }
namespace Sfs2X.Entities { internal static class Namespace { } }
namespace Sfs2X.Entities.Data { internal static class Namespace { } }
namespace Sfs2X.Requests { internal static class Namespace { } }
