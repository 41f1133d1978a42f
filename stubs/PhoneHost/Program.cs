// Stand-in for the phone: starts ixtaTro.App and shows it as text (see Phone.cs).
PhoneHost.Phone.Run(Console.In, Console.Out);
