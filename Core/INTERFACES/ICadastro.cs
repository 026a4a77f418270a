using System.Windows;

namespace Core.INTERFACES
{
    /// <summary>
    /// Tela de cadastro: grava, cria, apaga, pesquisa e limpa o registro mostrado. Toda VIEW já
    /// traz essas ações (virtuais); a tela de cadastro as sobrescreve.
    /// </summary>
    public interface ICadastro
    {
        void VIEW_SalvarDados(object sender = null, RoutedEventArgs e = null);
        void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null);
        void VIEW_ApagarDados(object sender = null, RoutedEventArgs e = null);
        void VIEW_PesquisarDados(object sender = null, RoutedEventArgs e = null);
        void VIEW_LimparDados(object sender = null, RoutedEventArgs e = null);
    }
}
