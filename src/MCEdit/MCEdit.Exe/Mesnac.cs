/*
 * Sets up a small Mesnac editor shell: services that log to the console, a shared user record, a
 * TCP client that logs lines from a server, and a workbench form whose controls come from add-in
 * pads. WorkbenchSingleton.InitializeWorkbench must run before DisplayUtil.ClearProject or
 * FormDesignerHelper.Init, since both read WorkbenchSingleton.Workbench. The workbench builds its
 * pads through AddInTree, so add-in codons and their doozers must be registered before it is
 * created.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using ICSharpCode.Core;
using Mesnac.Core.Service;
using Mesnac.Gui.Workbench;

namespace Mesnac.Core.Service
{
    public class LoggingService
    {
        public void Debug(string message) => Console.WriteLine("DEBUG " + message);

        public void Info(string message) => Console.WriteLine("INFO " + message);
    }

    public class MesnacServiceManager
    {
        public static MesnacServiceManager Instance = new MesnacServiceManager();

        public LoggingService LoggingService = new LoggingService();
    }
}

namespace Mesnac.Basic
{
    public class UserInfo
    {
        public static UserInfo Instance = new UserInfo();

        public string RoleID;
        public string UserID;
        public string UserName;
    }
}

namespace Mesnac.Communication
{
    public class SocketClient
    {
        public static SocketClient Instance = new SocketClient();

        TcpClient client;

        public void Connect()
        {
            LoggingService log = MesnacServiceManager.Instance.LoggingService;
            try
            {
                client = new TcpClient(PropertyService.Get("SocketServerIP", "127.0.0.1"), int.Parse(PropertyService.Get("SocketServerPort", "3000")));
                StreamReader reader = new StreamReader(client.GetStream());
                // Reading runs on a thread-pool task, so Connect returns right after connecting.
                // The loop ends when ReadLine returns null because the server closed the stream.
                Task.Run(() =>
                {
                    for (string line; (line = reader.ReadLine()) != null;)
                    {
                        log.Info("收到消息：" + line);
                    }
                });
            }
            catch (Exception e)
            {
                log.Info("连接服务器失败：" + e.Message);
            }
        }

        /// <summary>
        /// The null check makes this a no-op if no connection has ever been made.
        /// </summary>
        public void StopListenThread() => client?.Close();
    }
}

namespace Mesnac.Gui.Workbench
{
    public class Workbench : Form
    {
        public event EventHandler ShutDown;

        public Workbench()
        {
            Text = ResourceService.GetString("MainWindow.DialogName");
            // Every codon under "/Workbench/Pads" becomes one control. The codon's element name
            // picks its doozer in AddInTree.Doozers.
            Controls.AddRange(AddInTree.BuildItems<Control>("/Workbench/Pads", this).ToArray());
            FormClosed += (sender, e) => ShutDown?.Invoke(this, e);
        }
    }

    public static class WorkbenchSingleton
    {
        public static event EventHandler InitFinished;

        public static Workbench Workbench { get; private set; }

        public static void InitializeWorkbench()
        {
            Workbench = new Workbench();
            // The event is raised only after Workbench is set, so handlers can use it. The sender
            // is null because the class is static.
            InitFinished?.Invoke(null, EventArgs.Empty);
        }
    }
}

namespace Mesnac.PlugIn.Pad
{
    public class PadDoozer : IDoozer
    {
        /// <summary>
        /// With throwOnError true, an unknown class name throws rather than giving null. A name
        /// without an assembly only resolves in this assembly or mscorlib. The type needs a public
        /// parameterless constructor.
        /// </summary>
        public object BuildItem(object caller, XElement codon) => Activator.CreateInstance(Type.GetType((string)codon.Attribute("class"), true));
    }
}

namespace Mesnac.Gui.Edit.Pad
{
    public class ProjectWindow : TreeView
    {
        public ProjectWindow() => Dock = DockStyle.Left;
    }
}

namespace Mesnac.Gui.Edit.ViewContent
{
    public static class DisplayUtil<T> where T : TreeView
    {
        /// <summary>
        /// Only controls placed directly on the workbench are cleared, not ones nested deeper.
        /// ToList takes a snapshot of the matches before any nodes are cleared.
        /// </summary>
        public static void ClearProject() => WorkbenchSingleton.Workbench.Controls.OfType<T>().ToList().ForEach(pad => pad.Nodes.Clear());
    }
}

namespace Mesnac.Gui.Edit.Common
{
    public static class FormDesignerHelper
    {
        public static void Init()
        {
            Control view = (Control)new DesignSurface(typeof(Form)).View;
            view.Dock = DockStyle.Fill;
            WorkbenchSingleton.Workbench.Controls.Add(view);
            // Bringing the view to the front gives it the lowest z-order index, so it docks last
            // and fills the space left by pads docked to the sides, such as ProjectWindow.
            view.BringToFront();
        }
    }
}
