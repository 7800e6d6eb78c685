/*
 * Shows a small topmost form that checks a server for a newer data version and, if one exists,
 * downloads an archive and starts an update program. The constructor stores the command-line
 * arguments and enables the timer, and the first tick starts the check. The check clears the
 * download folder and fetches the version file. It compares the third comma-separated field of
 * that file's first line with args[0]. Except after a failed archive download, every path ends by
 * closing the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Text;



namespace netmasup
{
	public class frmstart : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label lblメッセージ;

		private string[] ww_args;

		private const string ww_URL1 = "http://www.taldano.example/hoken/hokenver.dat";
		private const string ww_URL2 = "http://www.taldano.example/hoken/hok.lzh";

		private const string ww_DownPath = @"c:\makishisys\updobj\masupd\";
		private const string ww_SaveF1 = @"c:\makishisys\updobj\masupd\hokenver.dat";
		private const string ww_SaveF2 = @"c:\makishisys\updobj\masupd\hok.lzh";

		private const string ww_VerUpExe_HM = @"c:\makishisys\hmobj\verupgo.exe";
		private const string ww_VerUpExe_YAW = @"c:\makishisys\yawobj\verupgo.exe";


		#region クラス
		public frmstart(string[] args)
		{
			InitializeComponent();

			ww_args = args;

			// The check runs on the first tick, from the message loop, rather than inside the
			// constructor.
			timer1.Enabled = true;
		}
		#endregion


		#region イベント
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Disabled first so the check runs only once.
			timer1.Enabled = false;

			//パラメータがなければ終了
			if(ww_args.Length == 0)
			{
				this.Close();
				this.Dispose();
				return;
			}

			バージョンファイルチェック();
		}
		#endregion


		#region 関数
		private void バージョンファイルチェック()
		{
			string[] ww_file;

			try
			{
				// CreateDirectory does nothing if the folder exists, and the loop then clears the
				// folder so only freshly downloaded files remain.
				System.IO.Directory.CreateDirectory(ww_DownPath);
				//指定バージョン移動先のファイルを削除
				ww_file = System.IO.Directory.GetFiles(ww_DownPath,"*.*");
				foreach(string fileNM in ww_file)
				{
					File.Delete(fileNM);
				}

				try
				{
					//バージョンファイルをサーバーから取得
					WebClient wc = new WebClient();
					wc.DownloadFile(ww_URL1,ww_SaveF1);
					wc.Dispose();
				}
				catch
				{
					this.Close();
					this.Dispose();
					return;
				}

				StreamReader sr = new StreamReader(ww_SaveF1,
				Encoding.GetEncoding("Shift_JIS"));
				string buf = sr.ReadLine();
				sr.Close();

				//受信したバージョンファイルから３項目目(バージョン)を取出し
				string[] items = buf.Split(',');
				// A first line of "a,b,120" gives 120; fewer than three fields or a non-number
				// throws into the outer catch and shows the error message.
				int serverVer = Convert.ToInt32(items[2]);

				//Versionが上がっているか確認
				int installedVer = Convert.ToInt32(ww_args[0]);
				// Installed 119 against server 120 takes the update path; 120 or more closes with
				// no message.
				if(installedVer < serverVer)
				{
					lblメッセージ.Text = "更新チェック完了";
					圧縮ファイル取得();
				}
				else
				{
					this.Close();
					this.Dispose();
				}
			}
			catch
			{
				MessageBox.Show("サーバの更新チェックに失敗しました。しばらくたってから再試行お願いします。", "警告",
				MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.Close();
				this.Dispose();
			}
		}

		private void 圧縮ファイル取得()
		{
			//カーソル
			this.UseWaitCursor = true;

			try
			{
				WebClient wc = new WebClient();
				wc.DownloadFile(ww_URL2,ww_SaveF2);
				wc.Dispose();

				//受信終了後
				try
				{
					//起動する更新機能
					string verupexe = "";

					// The HM copy wins over YAW; if neither exists, verupexe stays empty,
					// Process.Start throws and the catch below shows a message.
					if(System.IO.File.Exists(ww_VerUpExe_HM) == true)
					{
						verupexe = ww_VerUpExe_HM;
					}
					else if(System.IO.File.Exists(ww_VerUpExe_YAW) == true)
					{
						verupexe = ww_VerUpExe_YAW;
					}

					System.Diagnostics.Process.Start(verupexe, "10 2");
				}
				catch
				{
					MessageBox.Show("バージョンアッププログラムを起動できませんでした。", "警告",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				this.Close();
				this.Dispose();
			}
			catch
			{
				MessageBox.Show("サーバからの保険者更新ファイルの取得に失敗しました。再試行お願いします。", "警告",
				MessageBoxButtons.OK, MessageBoxIcon.Error);
				// The form stays open here, with the normal cursor back.
				this.UseWaitCursor = false;
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// Only components added to the container, here the timer, are disposed.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblメッセージ = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// lblメッセージ
			// 
			this.lblメッセージ.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblメッセージ.Location = new System.Drawing.Point(12, 23);
			this.lblメッセージ.Name = "lblメッセージ";
			this.lblメッセージ.Size = new System.Drawing.Size(332, 35);
			this.lblメッセージ.TabIndex = 0;
			this.lblメッセージ.Text = "マキシーサーバより保険者情報の更新をチェック中.....";
			this.lblメッセージ.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// frmstart
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(356, 95);
			this.Controls.Add(this.lblメッセージ);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "frmstart";
			this.Opacity = 0.8;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "更新確認";
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}
