/*
 * ToolService holds no state, and its constructor does nothing.
 */
using Voice.Helpers;
using Voice.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Net.NetworkInformation;

namespace Voice.Services
{
    public class ToolService
    {
        public ToolService()
        {

        }
    }
}
