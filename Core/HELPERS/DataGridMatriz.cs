namespace Core.HELPERS
{
    /// <summary>
    /// Uma linha de uma grade montada como matriz (DataGridHelper.SetMatrizReadOnly): o rótulo
    /// da linha, o cabeçalho de cada coluna, o texto de cada célula e o objeto por trás de cada
    /// célula. Na agenda: linha = horário, coluna = profissional, objeto = o Horario.
    /// Sem tipos do WPF, para os models carregarem sem ele.
    /// </summary>
    public class DataGridMatriz
    {
        /// <summary>Posição da linha na matriz.</summary>
        public int index { get; set; }

        /// <summary>Rótulo da linha (primeira coluna da grade).</summary>
        public string linhas { get; set; }

        /// <summary>Cabeçalhos das colunas de valores.</summary>
        public string[] colunas { get; set; }

        /// <summary>Texto mostrado em cada coluna desta linha.</summary>
        public string[] linha_coluna_valor { get; set; }

        /// <summary>Objeto de cada coluna desta linha (mesma posição de colunas).</summary>
        public object[] objeto_valor { get; set; }
    }
}
