/*
 * Starts the editor: it roots all paths at the executable's folder, starts the core services,
 * registers embedded string and image resources and applies the saved UI culture. It then loads
 * add-ins from Data/SharpPlugIn, builds the workbench, connects the socket client and sets the
 * current user. Application.Run blocks until the workbench closes. Afterwards it saves properties,
 * stops the listener, clears the project and forces the process to exit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Reflection;
using ICSharpCode.Core;
using System.Globalization;
using System.Threading;

using Mesnac.Core.Service;
using Mesnac.Communication;

using Mesnac.Gui.Workbench;
using Mesnac.Gui.Edit.ViewContent;
using Mesnac.Gui.Edit.Pad;

using Mesnac.PlugIn.Pad;

namespace MCEdit
{
    class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Both calls must come before any window is created; SetCompatibleTextRenderingDefault
            // throws once one exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MesnacServiceManager.Instance.LoggingService.Info("启动应用程序...");

            Assembly exe = typeof(Program).Assembly;
            // The config and add-in paths below are built from this root, so it is set before
            // CoreStartup is used.
            FileUtility.ApplicationRootPath = Path.GetDirectoryName(exe.Location);

            CoreStartup startup = new CoreStartup("MCEdit");
            startup.ConfigDirectory = Path.Combine(FileUtility.ApplicationRootPath, "Data" + Path.DirectorySeparatorChar + "Config");

            MesnacServiceManager.Instance.LoggingService.Info("启动核心服务...");
            // PropertyService and ResourceService are read below, so this call must come first.
            startup.StartCoreServices();

            ResourceService.RegisterNeutralStrings(new ResourceManager("MCEdit.Properties.SDRes", exe));
            ResourceService.RegisterNeutralImages(new ResourceManager("MCEdit.Properties.SDRes", exe));
            ResourceService.RegisterNeutralStrings(new ResourceManager("MCEdit.Properties.MesnacResource", exe));
            ResourceService.RegisterNeutralImages(new ResourceManager("MCEdit.Properties.MesnacResource", exe));


            // Falls back to "zh-CN" when nothing is saved; it is applied before the workbench is
            // built so the UI loads in that culture.
            string cultureName = PropertyService.Get("cultureName", "zh-CN");
            if (!string.IsNullOrEmpty(cultureName))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
            }

            // TryAdd keeps any "Pad" doozer that is already registered; it is added before
            // RunInitialization so add-ins can build Pad entries.
            AddInTree.Doozers.TryAdd("Pad", new PadDoozer());


            MesnacServiceManager.Instance.LoggingService.Debug("搜索插件...");
            startup.AddAddInsFromDirectory(Path.Combine(FileUtility.ApplicationRootPath, "Data" + Path.DirectorySeparatorChar + "SharpPlugIn"));

            MesnacServiceManager.Instance.LoggingService.Debug("加载插件...");
            startup.RunInitialization();

            MesnacServiceManager.Instance.LoggingService.Debug("初始化工作台...");

            // The handler is attached before InitializeWorkbench so the event is not missed.
            WorkbenchSingleton.InitFinished += (sender, e) => {
                Mesnac.Gui.Edit.Common.FormDesignerHelper.Init();
            };

            WorkbenchSingleton.InitializeWorkbench();

            MesnacServiceManager.Instance.LoggingService.Debug("启动工作台...");

            SocketClient.Instance.Connect();
            Mesnac.Basic.UserInfo.Instance.RoleID = "2";  
            Mesnac.Basic.UserInfo.Instance.UserID = "1";  
            Mesnac.Basic.UserInfo.Instance.UserName = "demo";


            WorkbenchSingleton.Workbench.ShutDown += (sender, e) => {
                DisplayUtil<ProjectWindow>.ClearProject();
            };


            // Blocks until the workbench form closes.
            Application.Run(WorkbenchSingleton.Workbench);

            PropertyService.Save();
            SocketClient.Instance.StopListenThread();

            DisplayUtil<ProjectWindow>.ClearProject();

            MesnacServiceManager.Instance.LoggingService.Info("关闭了应用程序。");

            Application.ExitThread();
            Application.Exit();
            // Ends the process even if foreground threads are still running.
            Environment.Exit(Environment.ExitCode);
        }



    }
}
