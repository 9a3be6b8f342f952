global using System;
global using System.Collections.Generic;
global using System.Reactive.Linq;
global using Autofac;
global using SellaNia.Settings.Base;
