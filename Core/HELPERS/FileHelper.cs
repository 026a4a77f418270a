using System;
using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace Core.HELPERS
{
    /// <summary>
    /// Arquivos de imagem e pastas escolhidos pelo usuário.
    /// </summary>
    public static class FileHelper
    {
        private const string FILTRO_IMAGENS = "Imagens (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif|Todos os arquivos (*.*)|*.*";

        /// <summary>
        /// Carrega a imagem do arquivo sem prendê-lo (o arquivo pode ser trocado depois). Caminho
        /// vazio ou arquivo inexistente: null. UriSource e BaseUri guardam o caminho do arquivo.
        /// </summary>
        public static BitmapImage GetImagem(string pCaminho)
        {
            if (String.IsNullOrWhiteSpace(pCaminho) || !File.Exists(pCaminho))
                return null;

            var uri = new Uri(Path.GetFullPath(pCaminho));
            var imagem = new BitmapImage();
            imagem.BeginInit();
            imagem.BaseUri = uri;
            imagem.UriSource = uri;
            imagem.CacheOption = BitmapCacheOption.OnLoad;
            imagem.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            imagem.EndInit();
            return imagem;
        }

        /// <summary>
        /// Abre a escolha de um arquivo de imagem; devolve o caminho, ou "" se o usuário cancelar.
        /// </summary>
        public static string SelecionaImagem()
        {
            var dialogo = new OpenFileDialog { Title = "Selecione a imagem", Filter = FILTRO_IMAGENS, CheckFileExists = true };
            return dialogo.ShowDialog() == true ? dialogo.FileName : "";
        }

        /// <summary>
        /// Abre a escolha de uma pasta; devolve o caminho, ou "" se o usuário cancelar.
        /// </summary>
        public static string SelecionarPasta()
        {
            var dialogo = new OpenFolderDialog { Title = "Selecione a pasta" };
            return dialogo.ShowDialog() == true ? dialogo.FolderName : "";
        }
    }
}
