// Namespaces that the app's files import but that hold no type the app uses.
namespace Common { }
namespace Chat.Common.Payload { }
namespace RENVILIN.AccessPoint.Models { }
namespace Bellanex.Launcher { }
namespace Bellanex.ChatClient.Models { }
namespace Bellanex.ChatClient.Utilities { }
namespace Bellanex.MessageTypes.Core { }
namespace Bellanex.Client.AndroidClient.AppCode { }
namespace Bellanex.Client.AndroidClient.BaseClasses { }
namespace Bellanex.Client.AndroidClient.Views { }
namespace Bellanex.Client.AndroidClient.ViewModels.Implementation { }
