/*
 * Keeps the localized strings in step with the app culture. Start subscribes to culture changes,
 * then binds once for CurrentCulture so the strings are filled at startup even if no change ever
 * fires. Each bind also resets the default title of Acr.UserDialogs progress dialogs.
 */
using System;
using Acr.UserDialogs;
using Autofac;
using SellaNia.Localization;
using SellaNia.Localization.Impl;
using Xamarin.Forms;
using Plugin.DeviceInfo;

namespace SellaNia.Tasks
{
    public class SellaNiaLocalizationDefaultTask : IStartable
    {
        private readonly IApp app;
        private readonly ISellaNiaStrings sellaNiaStrings;
        private readonly ISellaNiaLocalization sellaNiaLocalization;

        public SellaNiaLocalizationDefaultTask(IApp app, ISellaNiaLocalization localization, ISellaNiaStrings sellaNiaStrings)
        {
            this.app = app;
            this.sellaNiaLocalization = localization;
            this.sellaNiaStrings = sellaNiaStrings;
        }

        public void Start()
        {
            app.WhenCultureChanged().Subscribe(SetText);
            SetText(System.Globalization.CultureInfo.CurrentCulture);
        }

        private void SetText(System.Globalization.CultureInfo cultureInfo)
        {
            sellaNiaLocalization.Bind(sellaNiaStrings, null, cultureInfo, true);
            // This is a global static default, set after Bind so it takes the newly bound Loading
            // text. It applies to every progress dialog shown without its own title.
            ProgressDialogConfig.DefaultTitle = sellaNiaStrings.Loading;
        }
    }
}
