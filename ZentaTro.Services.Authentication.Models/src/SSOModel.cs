/*
 * Pairs an AuthenticationModel with an ApplicationModel, and either one stays null until it is
 * set.
 */
namespace ZentaTro.Services.Authentication.Models
{
    public class SSOModel
    {
        public AuthenticationModel AuthenticationModel { get; set; }
        public ApplicationModel ApplicationModel { get; set; }
    }
}
