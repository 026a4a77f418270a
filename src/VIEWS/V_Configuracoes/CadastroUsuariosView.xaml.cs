namespace Main.VIEWS.V_Configuracoes
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	using Core.ENUM;
	using Core.HELPERS;
	using Core.INTERFACES;
	using Core.MVC;
	using Core.UTIL;

	using Main.CONTROLLERS;
	using Main.OBJETOS;

	/// <summary>
	/// Interaction logic for CadastroUsuariosView.xaml
	/// </summary>
	public partial class CadastroUsuariosView : VIEW, ICadastro
	{
		private UsuarioController controller = new UsuarioController();

		/// <summary>
		/// Método Construtor da Tela CadastroUsuariosView
		/// </summary>
		public CadastroUsuariosView()
		{
			this.InitializeComponent();
			VIEW_SetMenuBar(MenuBar, "S,N,A,C");
			this.AtualizaDataGridUsuarios();

			Valida.SetObrigatorio(this.txtNome, "nome");
			Valida.SetObrigatorio(this.txtLogin, "login");
			Valida.SetObrigatorio(this.pswSenha, "senha");
			Valida.SetObrigatorio(this.pswConfirmacao, "confirmação da senha");
			Valida.SetObrigatorio(this.cbxTipoUsuario, "valor_unitario de usuário");

			// The form opens in new-record mode with the next free code already filled in.
			this.VIEW_NovoDado(this, new RoutedEventArgs());
		}

		/// <summary>
		/// Atualiza a grid de usuários de acordo com o filtro de pesquisa.
		/// </summary>
		private void AtualizaDataGridUsuarios()
		{
			this.dgdUsuarios.ItemsSource = this.controller.GetListUsuarios(this.txtBuscaGeral.Text);
		}

		/// <summary>
		/// Mostra usuario atualmente
		/// </summary>
		private void MostraUsuario(Usuario pUsuario)
		{
			if (pUsuario != null)
			{
				this.DataContext = pUsuario;
				// Both password boxes get the stored value so an unchanged pair still matches on
				// save.
				this.pswSenha.Password = pUsuario.senha;
				this.pswConfirmacao.Password = pUsuario.senha;
				// The user type is stored as the combo box index, so the item order must match the
				// stored numbers.
				this.cbxTipoUsuario.SelectedIndex = (int)pUsuario.tp_usuario;
			}
		}

		/// <summary>
		/// Captura as informações da tela e cria um objeto para passar para o próximo método.
		/// </summary>
		/// <returns>Retorna um objeto do tipo Usuário.</returns>
		private Usuario GetUsuarioFromView(bool pValidar = true)
		{
			// The grid selection wins over the bound record; on a new record the selection is
			// null, so the DataContext is used.
			Usuario user = (Usuario)this.dgdUsuarios.SelectedItem;
			if (user == null)
				user = this.DataContext as Usuario;

			// The password is copied only when both boxes match; otherwise the user keeps the old
			// value.
			if (this.pswSenha.Password != null && this.pswSenha.Password.Equals(this.pswConfirmacao.Password))
				user.senha = viewHelper.GetStringValue(this.pswSenha, null);

			user.tp_usuario = this.cbxTipoUsuario.SelectedIndex;
			return user;
		}

		/// <summary>
		/// Mostra o usuário selecionado na grid.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dgdUsuarios_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			Usuario usuario = null;
			try
			{
				// The cast can fail on the grid's placeholder row; the user is then left null and
				// the form is not changed.
				if (this.dgdUsuarios.SelectedItem != null)
					usuario = (Usuario)this.dgdUsuarios.SelectedItem;
			}
			catch (InvalidCastException)
			{
			}
			catch (Exception ex)
			{
				MessageBox.Show("Erro inesperado ao selecionar usuario. Motivo: " + ex.Message);
			}
			MostraUsuario(usuario);
		}

		/// <summary>
		/// Cria um novo usuario na base de dados.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
		{
			base.VIEW_LimparDados(sender, e);
			// The selection is cleared first so a later save uses the new record in the
			// DataContext and not the grid row.
			this.dgdUsuarios.SelectedItem = null;
			this.pswSenha.Password = null;
			this.pswConfirmacao.Password = null;
			this.MostraUsuario(new Usuario() { codigo = this.controller.GetProximoCodigo() });

			Keyboard.Focus(txtNome);
		}

		/// <summary>
		/// Salva usuario na base de dados
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
		{
			if (!Valida.AllByTag(this))
				return;

			// Checked again here as well as in GetUsuarioFromView, so a mismatch is reported to
			// the user instead of being ignored.
			if (this.pswSenha.Password.Equals(this.pswConfirmacao.Password))
			{
				Usuario usuario = this.GetUsuarioFromView(true);

				if (this.controller.SalvaUsuario(usuario))
				{
					this.AtualizaDataGridUsuarios();
					// Reselects the saved user after the refresh by matching codes.
					this.dgdUsuarios.SelectedIndex = this.GetIndexDgdUsuarios(usuario);
				}
			}
			else
			{
				Mensagem.Show("As senhas digitadas são diferentes, digite novamente.", "Senhas não conferem");
			}
		}

		/// <summary>
		/// Apaga o usuário selecionado do banco de dados.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
		{
			if (!Mensagem.PerguntaSimNao("Deseja excluír o usuário?", "Aviso"))
				return;

			Usuario usuario = (Usuario)this.dgdUsuarios.SelectedItem;

			if (usuario != null)
			{
				this.controller.DeleteUsuario(usuario);
				Mensagem.DeleteSucesso("", eGenero.Masculino);
			}

			// The form is cleared even when no row was selected and nothing was deleted.
			this.VIEW_LimparDados(null, null);
			this.AtualizaDataGridUsuarios();

			this.pswSenha.Password = this.pswConfirmacao.Password = null;
		}

		/// <summary>
		/// Filtro de pesquisa de usuarios.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
		{
			this.AtualizaDataGridUsuarios();
		}

		/// <summary>
		/// Filtro de pesquisa de usuarios.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnPesquisar_Click(object sender, RoutedEventArgs e)
		{
			this.AtualizaDataGridUsuarios();
		}

		/// <summary>
		/// Pesquisa ao pressionar Enter na caixa de busca.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtBuscaGeral_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.AtualizaDataGridUsuarios();
			}
		}

		/// <summary>
		/// Returns the row position of the user with the same code, or 0 when no row has it.
		/// </summary>
		private int GetIndexDgdUsuarios(Usuario pUsuario)
		{
			int index = 0;
			foreach (Usuario item in dgdUsuarios.Items)
			{
				if (item.codigo == pUsuario.codigo)
					return index;
				index++;
			}
			return 0;
		}
	}
}
