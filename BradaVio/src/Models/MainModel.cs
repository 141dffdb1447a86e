/*
 * Holds the state of the application's main view: the signed-in user, login input, an observable
 * invoice list, and two read-only display strings for network status and the assembly version.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Reflection;
using Einvoince.Domain;

namespace BradaVio.Models
{
    public class UserViewModel
    {
        public CustomerModel Customer { get; set; }
        public UserModel User {get;set;}
        public string Token { get; set; }
        public string System { get; set; }
    }
    public class MainModel
    {
        public string InternetStatus
        {
            get
            {
                // This only reports whether a network interface is up, so "Online" does not prove
                // the internet is reachable.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    return "Online";
                }
                else return "Offline";
            }
        }

        public string Version
        {
            get
            {
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                return version.ToString().Substring(2);
            }
        }

        public UserLoginModel UserLoginModel { get; set; }

        public UserViewModel UserModel { get; set; }

        public ObservableCollection<InvoiceModel> Invoices { get; set; }
        /// <summary>
        /// Starts each property with an empty instance, so code reading them right after
        /// construction gets empty objects rather than null.
        /// </summary>
        public MainModel()
        {
            UserLoginModel = new UserLoginModel();
            UserModel = new UserViewModel();
            Invoices = new ObservableCollection<InvoiceModel>();
        }
    }
}
