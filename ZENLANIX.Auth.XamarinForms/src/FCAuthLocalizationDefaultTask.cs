using System;
using System.Globalization;
using Autofac;
using Plugin.DeviceInfo;
using ZENLANIX.Auth.Localization;

namespace ZENLANIX.Auth.XamarinForms
{
    /// <summary>
    /// Binds the sign-in strings at start-up and again whenever the culture changes.
    /// </summary>
    public class FCAuthLocalizationDefaultTask : IStartable
    {
        private readonly IApp app;
        private readonly IFCAuthStrings strings;
        private readonly IFCAuthLocalization localization;

        public FCAuthLocalizationDefaultTask(IApp app, IFCAuthLocalization localization, IFCAuthStrings strings)
        {
            this.app = app;
            this.localization = localization;
            this.strings = strings;
        }

        public void Start()
        {
            app.WhenCultureChanged().Subscribe(SetText);
            // Applies the current culture once, since the culture-change stream only reports later
            // changes.
            SetText(CultureInfo.CurrentCulture);
        }

        private void SetText(CultureInfo cultureInfo)
        {
            localization.Bind(strings, null, cultureInfo, true);
        }
    }
}
