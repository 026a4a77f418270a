namespace Core.OBJETOS
{
    /// <summary>
    /// Situação do registro mostrado numa tela de cadastro (VIEW.STATUS).
    /// </summary>
    public enum StatusAcao
    {
        /// <summary>Registro novo, ainda não gravado.</summary>
        Novo,
        /// <summary>Registro existente aberto para alteração.</summary>
        Editando,
        /// <summary>A tela está pesquisando / listando registros.</summary>
        PESQUISANDO
    }
}
