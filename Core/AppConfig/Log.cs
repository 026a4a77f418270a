using System;
using System.IO;

namespace Core.AppConfig
{
    /// <summary>
    /// Arquivos de log do DebugHelper: gravados em Diretorio quando Ativo.
    /// </summary>
    public class Log : ConfigSecao
    {
        public bool Ativo { get; set; } = true;
        public string Diretorio { get; set; } = Path.Combine(AppContext.BaseDirectory, "Log");
    }
}
