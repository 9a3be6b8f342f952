/*
 * Exposes Rx subjects, so any holder can both publish and subscribe. Four carry UserData, and
 * EnvironmentChanged carries a bool.
 */
using System.Reactive.Subjects;

namespace ZENLANIX.Auth
{
    public interface IAuthTriggers
    {
        Subject<UserData> SignUpCompleted { get; }

        Subject<UserData> UserSignedIn { get; }

        Subject<UserData> PasswordChanged { get; }

        Subject<UserData> ImpersonationStarted { get; }

        Subject<bool> EnvironmentChanged { get; }
    }
}
