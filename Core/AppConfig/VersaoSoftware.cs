using System;
using System.Reflection;

namespace Core.AppConfig
{
    /// <summary>
    /// Versão do sistema já mostrada ao usuário e a data da próxima busca por novidades.
    /// </summary>
    public class VersaoSoftware : ConfigSecao
    {
        public string versao { get; set; } = (Assembly.GetEntryAssembly() ?? typeof(VersaoSoftware).Assembly).GetName().Version.ToString();
        public DateTime proximaVerificacao { get; set; } = DateTime.MinValue;
    }
}
