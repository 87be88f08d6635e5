/*
 * Dialog that verifies the current password, then takes a new one entered twice, with the window
 * title recording which stage is active. Password holds the result, and Cancel closes without
 * changing it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace CryptoPortal
{
	public class FrmPassword : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// Holds the current password on entry and is replaced only when both new entries match.
		/// </summary>
		public string Password;

		private IContainer components;

		private LabelControl labelControl1;

		private TextEdit textEdit1;

		private SimpleButton simpleButton2;

		private SimpleButton simpleButton1;

		private LabelControl labelControl2;

		private TextEdit textEdit2;

		public FrmPassword(string password)
		{
			this.InitializeComponent();
			this.Password = password;
			// An empty password skips verification and starts at the new-password stage.
			if (password == string.Empty)
			{
				base.Text = "Новый пароль";
				this.textEdit2.Visible = true;
				this.labelControl2.Visible = true;
			}
		}

		private void simpleButton1_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		private void simpleButton2_Click(object sender, EventArgs e)
		{
			// While the title still reads old-password, the entry is checked against Password
			// before moving on.
			if (base.Text == "Старый пароль")
			{
				if (this.textEdit1.Text != this.Password)
				{
					MessageBox.Show("Неверный пароль", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				base.Text = "Новый пароль";
				this.textEdit1.Text = string.Empty;
				this.textEdit2.Visible = true;
				this.labelControl2.Visible = true;
				return;
			}
			// Two empty entries match, so an empty new password is accepted.
			if (this.textEdit1.Text != this.textEdit2.Text)
			{
				MessageBox.Show("Пароли не совпадают", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			this.Password = this.textEdit1.Text;
			base.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				IContainer iContainer = this.components;
				if (iContainer != null)
				{
					iContainer.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.labelControl1 = new LabelControl();
			this.textEdit1 = new TextEdit();
			this.simpleButton2 = new SimpleButton();
			this.simpleButton1 = new SimpleButton();
			this.labelControl2 = new LabelControl();
			this.textEdit2 = new TextEdit();
			((System.ComponentModel.ISupportInitialize)this.textEdit1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.textEdit2.Properties).BeginInit();
			base.SuspendLayout();
			this.labelControl1.Location = new Point(12, 12);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new Size(41, 13);
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "Пароль:";
			this.textEdit1.Location = new Point(12, 31);
			this.textEdit1.Name = "textEdit1";
			this.textEdit1.Properties.PasswordChar = '*';
			this.textEdit1.Size = new Size(249, 20);
			this.textEdit1.TabIndex = 1;
			this.simpleButton2.Location = new Point(132, 112);
			this.simpleButton2.Name = "simpleButton2";
			this.simpleButton2.Size = new Size(70, 23);
			this.simpleButton2.TabIndex = 3;
			this.simpleButton2.Text = "ОК";
			this.simpleButton2.Click += new global::System.EventHandler(simpleButton2_Click);
			this.simpleButton1.Location = new Point(208, 112);
			this.simpleButton1.Name = "simpleButton1";
			this.simpleButton1.Size = new Size(64, 23);
			this.simpleButton1.TabIndex = 4;
			this.simpleButton1.Text = "Отмена";
			this.simpleButton1.Click += new global::System.EventHandler(simpleButton1_Click);
			this.labelControl2.Location = new Point(12, 57);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new Size(87, 13);
			this.labelControl2.TabIndex = 9;
			this.labelControl2.Text = "Подтверждение:";
			this.labelControl2.Visible = false;
			this.textEdit2.Location = new Point(12, 76);
			this.textEdit2.Name = "textEdit2";
			this.textEdit2.Properties.PasswordChar = '*';
			this.textEdit2.Size = new Size(249, 20);
			this.textEdit2.TabIndex = 2;
			this.textEdit2.Visible = false;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(273, 141);
			base.Controls.Add(this.textEdit2);
			base.Controls.Add(this.labelControl2);
			base.Controls.Add(this.simpleButton2);
			base.Controls.Add(this.simpleButton1);
			base.Controls.Add(this.textEdit1);
			base.Controls.Add(this.labelControl1);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.ImeMode = ImeMode.On;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "FrmPassword";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Старый пароль";
			((System.ComponentModel.ISupportInitialize)this.textEdit1.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)this.textEdit2.Properties).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
