// DetailInforController.cs names these three namespaces in its using lines and uses nothing from them;
// a namespace exists only with a type in it, so each holds one empty marker.
namespace InverterEdgeV4Core.DataSource { internal static class NamespaceMarker { } }
namespace InverterEdgeV4Core.Modeal { internal static class NamespaceMarker { } }
namespace InverterEdgeV4Core.Services { internal static class NamespaceMarker { } }
