using GarneLio;
using GarneLio.Model;
using IxvoDor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MotorDrive
{
    /// <summary>
    /// The program's shell: one window with a tab per drive page and one for the drive's function
    /// diagram, all bound to one drive module of the host. The first argument picks the language:
    /// 2052 Chinese (default), 2057 English.
    /// </summary>
    public static class Program
    {
        private static readonly string[] ItemIds =
        {
            "MD_800DIDOSettingPage", "MD_ParamterMarcoPage", "MD_LogContainer", "MD_StunePage", "MD_ParamWizard",
            "MD_MotorIdentification", "MD_BlackBoxDataPage", "MD_LogAnalysisContainer",
        };

        [STAThread]
        public static void Main(string[] args)
        {
            int languageLCID = args.Length > 0 ? int.Parse(args[0]) : 2052;
            Application app = new Application();
            app.Resources = new ResourceDictionary { Source = new Uri("pack://application:,,,/MotorDrive;component/src/Styles.xaml") };
            HostInterop host = new HostInterop(languageLCID);
            TabControl tabs = new TabControl();
            List<MainControl> pages = new List<MainControl>();
            foreach (string itemId in ItemIds)
            {
                MainControl page = new MainControl(host, HostInterop.ModuleGuid, itemId, languageLCID);
                page.StartRefreshVariableValue();
                pages.Add(page);
                tabs.Items.Add(new TabItem { Header = itemId, Content = page });
            }
            // The drive's function diagram: the host shows its first page, with the bottom bar, in
            // its own tab and goes from page to page there.
            FunctionDiagramInfo diagram = FunctionDiagramInfoManager.GetFunctionDiagramInfo(HostInterop.ModuleGuid, host.ElectronicTag, host.FunctionDiagramVersion);
            FunctionDiagramLeafItem first = FirstLeaf(diagram.Collection);
            host.DiagramTab = new TabItem { Header = "Function diagram" };
            if (first != null)
            {
                host.GoToPageById(HostInterop.ModuleGuid, first.Id);
            }
            tabs.Items.Add(host.DiagramTab);
            EvbevioChannelParameterControl channels = new EvbevioChannelParameterControl(host);
            // One channel of each kind the tree sorts: plain, bits of a word and history.
            channels.Add(HostInterop.ModuleGuid, "1", "Drive", host.OnGetChannelName(HostInterop.ModuleGuid, "1"));
            channels.Add(HostInterop.ModuleGuid, "2_BIT0", "Drive", "Running");
            channels.Add(HostInterop.ModuleGuid, "2_BIT1", "Drive", "Fault");
            for (int i = 0; i < 3; i++)
            {
                channels.Add(HostInterop.ModuleGuid, "3_Persistence" + i, "Drive", "");
            }
            tabs.Items.Add(new TabItem { Header = "Channels", Content = channels });
            Window window = new Window { Title = "Motor drive", Content = tabs, Width = 1280, Height = 860 };
            // The pages stop their timers; they set explicit shutdown, so closing the window ends
            // the program here.
            window.Closed += (sender, e) =>
            {
                foreach (MainControl page in pages.Concat(host.DiagramPages.Values))
                {
                    page.DestroyWindow();
                }
                app.Shutdown();
            };
            app.Run(window);
        }

        private static FunctionDiagramLeafItem FirstLeaf(IEnumerable<FunctionDiagramItem> items)
        {
            foreach (FunctionDiagramItem item in items)
            {
                FunctionDiagramGroup group = item as FunctionDiagramGroup;
                FunctionDiagramLeafItem leaf = group == null ? item as FunctionDiagramLeafItem : FirstLeaf(group.Collection);
                if (leaf != null)
                {
                    return leaf;
                }
            }
            return null;
        }
    }
}
