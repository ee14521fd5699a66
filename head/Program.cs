using System;
using System.Threading.Tasks;
using Mobile.Press.Business;
using TextPhone;

namespace Mobile.Press.Head
{
    /// <summary>
    /// The phone head: sets up the platform, registers the device for notifications and starts the
    /// app, plainly or, given an id, a type and a language, as a tapped notification does.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Screen.Start();
            var app = args.Length == 3 ? new App(args[0], args[1], args[2]) : new App();
            RegisterDevice();
            Screen.Run(app.MainPage, Console.In);
        }

        /// <summary>On a first start, saves the device's id and sends it to the service, as a push service does.</summary>
        private static void RegisterDevice()
        {
            if (App.DataUtilities.GetUserId().Result != null)
            {
                return;
            }
            var id = Guid.NewGuid().ToString("N");
            App.DataUtilities.SaveUserId(id);
            var notif = App.DataUtilities.GetParameter().Result.Notif;
            Task.Run(() => WebApiClient.SendToken(id, notif));
        }
    }
}
