/*
 * Handles exceptions that reach the WPF dispatcher unhandled. A DatabaseException is shown only
 * when it is flagged grave, an inner ErroGrave is shown and ends the application, and anything
 * else is shown as unexpected.
 */
using System;
using System.Windows;
using Core.HELPERS;
using Core.EXCEPTIONS;
using Core.OBJETOS;

namespace Main {
    /// <summary>
    /// Interação lógica para App.xaml
    /// </summary>
    public partial class App : Application {
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {
            // Process unhandled exception
            if (e.Exception is DatabaseException) {
                if ((e.Exception as DatabaseException).isErroGrave) {
                    Mensagem.ErroInesperado(e.Exception);
                }
            }
            else if (e.Exception.InnerException is ErroGrave)
            {                
                Mensagem.ErroGrave(e.Exception.InnerException, "Erro não recuperado");
                // This branch returns before e.Handled is set, so only here does default
                // processing still run. Every other path marks the exception handled, including a
                // non-grave DatabaseException, which is never shown.
                Shutdown();
                this.MainWindow.Close();
                return;
            }
            else {
                Mensagem.ErroInesperado(e.Exception);
            }
            
            // Prevent default unhandled exception processing
            e.Handled = true;
        }
    }
}
