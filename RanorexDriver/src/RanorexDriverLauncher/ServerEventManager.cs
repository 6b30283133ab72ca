/*
 * Passes tray menu requests to start or stop the server: each method prints a console line and
 * raises its event, and Program subscribes its StartServer and StopServer to those events.
 */
using System;

namespace RanorexDriverLauncher
{
    public class ServerEventManager
    {
        public delegate void ServerStartEvent();
        public delegate void ServerStopEvent();
        public event ServerStartEvent StartServerEvent;
        public event ServerStopEvent StopServerEvent;
        public void StartServer()
        {
            System.Console.WriteLine("Process Started!");
            StartServerEvent();
        }
        public void StopServer()
        {
            System.Console.WriteLine("Process Stoped!");
            StopServerEvent();
        }
    }
}
