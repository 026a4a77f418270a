using System;
using System.IO;

namespace Core.AppConfig
{
    /// <summary>
    /// Pastas de imagens e de arquivos temporários do sistema.
    /// </summary>
    public class Diretorios : ConfigSecao
    {
        public string DiretorioImagens { get; set; } = Path.Combine(AppContext.BaseDirectory, "Imagens");
        public string DiretorioTemporarios { get; set; } = Path.Combine(AppContext.BaseDirectory, "Temp");
    }
}
