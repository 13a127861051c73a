// Namespaces that files import without using anything from them.
namespace JalveTix.Library.Enum { }
namespace JalveTix.Library.Modules { }
namespace JalveTix.Library.DataManager { }
namespace VALREVEX.Web.ViewModels { }
namespace VALREVEXLibrary { }
