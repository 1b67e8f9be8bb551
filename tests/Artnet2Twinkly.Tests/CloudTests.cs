using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;
using Node = Artnet2Twinkly.frmInterface.MyTreeNode;

namespace Artnet2Twinkly.Tests
{
    // Job 11: Twinkly cloud sign-in (TwinklyWebApi), the owned products and installations (TwinklyObject) in the tree,
    // group saves, layout upload and log out, against the cloud stand-in on 127.0.0.1:8790-8799.
    public class CloudTests
    {
        // Porch (installation Home, id 1): Porch_Z part 0 (100 RGB), Porch_A part 1 (50 RGBW); Garage (Shed, id 2).
        private const string Products = @"[{""name"": ""Porch"", ""installation"": ""Home"", ""devices"": [
            {""name"": ""Porch_Z"", ""mac"": ""02:00:00:00:00:70"", ""ip"": ""127.0.0.70"", ""ledCount"": 100, ""part"": 0},
            {""name"": ""Porch_A"", ""mac"": ""02:00:00:00:00:71"", ""ip"": ""127.0.0.71"", ""ledCount"": 50, ""profile"": ""RGBW"", ""part"": 1}]},
            {""name"": ""Garage"", ""installation"": ""Shed"", ""devices"": [
            {""name"": ""Garage"", ""mac"": ""02:00:00:00:00:72"", ""ip"": ""127.0.0.72"", ""ledCount"": 60}]}]";

        private static StandIn Cloud(int port, string options = "")
        {
            string file = Path.Combine(TestSettings.NewSettingsFolder(), "products.json");
            File.WriteAllText(file, Products);
            TestSettings.Write(DBFunctions.GetPath(), "SettingValues.json", new SettingValues
            {
                SkipLicenseWarning = true,
                DisableAutomaticLoginPrompt = true,
                TwinklyWebApiUrl = "http://127.0.0.1:" + port + "/v2/"
            });
            DBFunctions.Initialize();
            AllStrings.stringInfo.Clear();
            Forget();
            return StandIn.Cloud(port, file + " " + options);
        }

        private static void Forget()
        {
            TwinklyWebApi.TwinklyWebApiKey.AccessToken = null;
            TwinklyWebApi.TwinklyWebApiKey.RefreshToken = null;
            TwinklyObject.MainObject = new TwinklyObject();
            Program.SetIsLoggedIn(false);
        }

        // The browser's part: the sign-in page redirects to the program's listener with code=, as Program reads it.
        private static string CodeFromRedirect()
        {
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var reply = client.GetAsync(DBFunctions.SettingValues.TwinklyWebApiUrl + "auth/login?response_type=code&client_id=a2t&redirect_uri=http://localhost:80").Result;
                return reply.Headers.Location.ToString().Split('=')[1];
            }
        }

        // What a start does after the redirect's restart: the key from disk, then the owned products.
        private static bool Restart()
        {
            var key = TwinklyWebApi.TwinklyWebApiKey;
            Forget();
            bool loggedIn = TwinklyWebApi.LoadFromDisk(key) && TwinklyWebApi.OwnedProducts.PopulateFromWebApi();
            Program.SetIsLoggedIn(loggedIn);
            return loggedIn;
        }

        private static void LogIn()
        {
            Task.Run(() => TwinklyWebApi.SetCode(CodeFromRedirect())).Wait();
            Assert.True(Restart());
        }

        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        // Runs act while a timer answers its message boxes with No (OK where there is no choice); returns their texts.
        private static string Answering(Action act)
        {
            string texts = "";
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        texts += Field<string>(f, "msgbox_text") + "\n";
                        f.DialogResult = DialogResult.No;
                    }
                };
                timer.Start();
                act();
            }
            return texts;
        }

        private static string LogInButtonText()
        {
            using (var settings = new frmAppSettings())
            {
                return Field<RadButton>(settings, "btnLoginToTwinkly").Text;
            }
        }

        private static frmInterface Show()
        {
            Assert.True(Program.TryBindListenerOnFreePort(out Program.listener, out Program.url));
            var form = new frmInterface();
            Program.frmInterface = form;
            form.Show();
            return form;
        }

        private static Node[] Tree(frmInterface form)
        {
            return Field<RadTreeView>(form, "tvStrings").Nodes.Cast<Node>().ToArray();
        }

        private static void Close(frmInterface form)
        {
            form.Close();
            Program.listener.Stop();
            Forget();
        }

        [Fact]
        public void LogInExchangesTheRedirectCodeForAKeyOnDiskThatTheNextStartUses()
        {
            using (Cloud(8790))
            {
                Assert.False(Restart());
                LogIn();
                Assert.True(File.Exists(Path.Combine(DBFunctions.GetPath(), "TwinklyWebApiKey.json")));
                Assert.Equal(new[] { "Garage", "Porch" }, TwinklyObject.GetMainObject().objects.Select(x => x.name).OrderBy(x => x));
                Forget();
            }
        }

        [Fact]
        public void LoggedInTheTreeShowsGroupsDevicesAreLoggedIntoAndGroupSavesAssignChannelsDeviceAfterDevice()
        {
            using (Cloud(8791))
            using (StandIn.Devices("127.0.0.70,name=Porch_Z,mac=02:00:00:00:00:70,leds=100", "127.0.0.71,name=Porch_A,mac=02:00:00:00:00:71,leds=50,profile=RGBW", "127.0.0.72,name=Garage,mac=02:00:00:00:00:72,leds=60"))
            {
                LogIn();
                var form = Show();
                try
                {
                    Assert.True(TestSettings.PumpUntil(() => Tree(form).Length == 2 && AllStrings.stringInfo.Count == 3));
                    var porch = Tree(form).Single(x => x.Name == "Porch");
                    Assert.Equal(frmInterface.DeviceType.Group, porch.DeviceType);
                    Assert.Equal(new[] { "Porch_Z", "Porch_A" }, porch.Nodes.Select(x => x.Name));
                    Assert.Equal(frmInterface.DeviceType.TwinklyString, Tree(form).Single(x => x.Name == "Garage").DeviceType);

                    Answering(() => Field<RadTreeView>(form, "tvStrings").SelectedNode = porch);
                    Action save = () => Assert.Equal("All devices in the group were updated successfully.\n", Answering(() =>
                    {
                        Field<RadSpinEditor>(form, "numStartChannel").NullableValue = 10;
                        typeof(frmInterface).GetMethod("btnSaveChannel_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });
                    }));
                    save();
                    Assert.Equal(10, DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:70").StartChannel);
                    Assert.Equal(310, DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:71").StartChannel);

                    DBFunctions.SettingValues.SetGroupChannelsAlphabetically = true;
                    save();
                    Assert.Equal(10, DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:71").StartChannel);
                    Assert.Equal(210, DBFunctions.GetSavedStringInfoByMacAddress("02:00:00:00:00:70").StartChannel);
                }
                finally
                {
                    Close(form);
                }
            }
        }

        [Fact]
        public void ALayoutUploadReachesTheCloudAndTheNextStartReadsIt()
        {
            using (var cloud = Cloud(8792))
            {
                LogIn();
                var stringInfo = TwinklyObject.GetStringInfoForGroupedDeviceByMacAddress("02:00:00:00:00:71");
                stringInfo.Gestalt.NumberOfLeds = 40;
                Assert.True(Task.Run(() => TwinklyObject.UploadLayout(stringInfo, true)).Result);
                Assert.True(TestSettings.PumpUntil(() => cloud.Output.Contains("\"Porch\" ledCount=140 devices=Porch_Z:100,Porch_A:40")), cloud.Output);

                Assert.True(Restart());
                Assert.Equal(140, TwinklyObject.GetMatchingRootObjectByName("Porch").ledCount);
                Forget();
            }
        }

        [Fact]
        public void LogOutRemovesTheKeyAndTheNextStartIsLoggedOut()
        {
            using (Cloud(8793))
            {
                LogIn();
                Assert.Equal("Log out from Twinkly servers", LogInButtonText());
                string token = TwinklyWebApi.TwinklyWebApiKey.AccessToken;

                Assert.True(TwinklyWebApi.TwinklyWebApiKey.DeAuthorize());
                Assert.False(Restart());
                Assert.Equal("Log into Twinkly servers", LogInButtonText());
                TwinklyWebApi.TwinklyWebApiKey.AccessToken = token;
                Assert.False(TwinklyWebApi.OwnedProducts.PopulateFromWebApi());
                Forget();
            }
        }

        [Fact]
        public void ARefusedCodeSavesNoKeyAndAStaleKeyIsRenewedUnlessItsRefreshTokenIsRefused()
        {
            using (Cloud(8794, "--token-lifetime 2"))
            {
                Assert.ThrowsAny<Exception>(() => Task.Run(() => TwinklyWebApi.SetCode("wrong")).Wait());
                Assert.False(File.Exists(Path.Combine(DBFunctions.GetPath(), "TwinklyWebApiKey.json")));

                LogIn();
                string key = File.ReadAllText(Path.Combine(DBFunctions.GetPath(), "TwinklyWebApiKey.json"));
                Thread.Sleep(2500);
                Assert.False(TwinklyWebApi.OwnedProducts.PopulateFromWebApi());
                Assert.True(TwinklyWebApi.TwinklyWebApiKey.ReAuthorize());
                Assert.NotEqual(key, File.ReadAllText(Path.Combine(DBFunctions.GetPath(), "TwinklyWebApiKey.json")));
                Assert.True(Restart());

                TwinklyWebApi.TwinklyWebApiKey.RefreshToken = "refused";
                Assert.False(TwinklyWebApi.TwinklyWebApiKey.ReAuthorize());
                Forget();
            }
        }

        [Fact]
        public void GroupsAndDevicesAreFoundByNameAndMacAndTheirCompressedCoordinatesSplitByPart()
        {
            var coordinates = Enumerable.Range(0, 5).Select(i => new Coordinate { X = i, Y = -i, Z = 0.5f * i }).ToArray();
            var device = new Func<string, string, int, int, TwinklyObject.Device>((name, mac, leds, part) =>
                new TwinklyObject.Device { part = part, device = new TwinklyObject.DeviceInfo { name = name, mac = mac, ledCount = leds } });
            TwinklyObject.MainObject = new TwinklyObject
            {
                objects =
                {
                    new TwinklyObject.RootObject { name = "Porch", ledCount = 5, devices = new[] { device("Porch_A", "m:a", 2, 1), device("Porch_Z", "m:z", 3, 0) },
                        layout = new TwinklyObject.Layout { source = "3d", aspectXY = 1, aspectXZ = 1, coords = TwinklyObject.Layout.GetCompressedCoords(coordinates) } },
                    new TwinklyObject.RootObject { name = "Garage", devices = new[] { device("Garage", "m:g", 4, 0) } }
                }
            };
            try
            {
                Assert.True(TwinklyObject.GetIsAGroup("Porch"));
                Assert.False(TwinklyObject.GetIsAGroup("Garage"));
                Assert.Equal("Porch", TwinklyObject.GetMatchingRootObjectByName("Porch_A").name);
                Assert.Equal("Porch", TwinklyObject.GetMatchingRootObjectByMacAddress("m:z").name);
                Assert.Equal("Garage", TwinklyObject.GetObjectContainingDevice("Porch_A", "m:g").name);
                Assert.Equal("Porch_Z", TwinklyObject.GetMatchingDeviceByMacAddress("m:z").device.name);
                Assert.Null(TwinklyObject.GetMatchingDeviceByName("Shed"));

                var whole = TwinklyObject.MainObject.objects[0].layout.GetConvertedLayout(0, 0).Coordinates;
                Assert.Equal(coordinates.Select(c => (c.X, c.Y, c.Z)), whole.Select(c => (c.X, c.Y, c.Z)));
                var partOne = TwinklyObject.GetStringLayoutForGroupedDevice("Porch_A", "m:a").Coordinates;
                Assert.Equal(new[] { 3f, 4f }, partOne.Select(c => c.X));
                Assert.Equal(new[] { 3, 2 }, TwinklyObject.MainObject.objects[0].GetStringInfo().Config.Strings.Select(s => s.Length));
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void TheInstallationsFilterNarrowsTheDevicesTheTreeAndTheTitle()
        {
            using (Cloud(8795))
            {
                LogIn();
                Assert.Equal(new[] { "1", "2" }, TwinklyObject.GetInstallations().Select(x => x.id.ToString()));
                Assert.Equal(new[] { "127.0.0.70", "127.0.0.71", "127.0.0.72" }, TwinklyObject.GetFilteredIpAddresses().OrderBy(x => x));
                DBFunctions.SettingValues.InstallationsFilter = new[] { "2" };
                Assert.Equal(new[] { "127.0.0.72" }, TwinklyObject.GetFilteredIpAddresses());
                var form = Show();
                try
                {
                    Assert.True(TestSettings.PumpUntil(() => Tree(form).Length == 1));
                    Assert.Equal("Garage", Tree(form)[0].Name);
                    Assert.Equal("Artnet 2 Twinkly - 2", form.Text);
                }
                finally
                {
                    Close(form);
                }
            }
        }
    }
}
