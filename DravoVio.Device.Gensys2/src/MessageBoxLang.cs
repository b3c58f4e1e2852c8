/*
 * Shows a fixed-size, topmost dialog asking which language to send labels in, with its prompt
 * taken from the LLang passed to the constructor. InitializeComponent wires each of the five
 * buttons to its own Click handler, which records a code in lang before disposing the form.
 */
namespace DravoVio.Device.Gensys2
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
	
	using DravoVio.Util;
	
	/// <summary>
	/// Language picker. The caller reads lang after the dialog closes; it stays null if the form is
	/// closed without pressing a button.
	/// </summary>
	public class MessageBoxLang : Form
	{
        public string lang;
		
		private IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button1;
		
		public MessageBoxLang(LLang langf) : base()
		{
			InitializeComponent(langf);
		}
		void Button1Click(object sender, EventArgs e)
		{
            // Each button stores its code and then disposes the form, which closes it. The codes
            // are "fr", "en", "es" and "cu", and Cancel stores "cancel".
            lang = "fr";
			this.Dispose();
		}
		void Button2Click(object sender, EventArgs e)
		{
            lang = "en";
			this.Dispose();
		}
		void Button4Click(object sender, EventArgs e)
		{
            lang = "es";
			this.Dispose();
		}
		void Button5Click(object sender, EventArgs e)
		{
            lang = "cu";
			this.Dispose();
		}
		void Button3Click(object sender, EventArgs e)
		{
            lang = "cancel";
			this.Dispose();
		}
		/// <summary>
		/// Releasing components only when disposing is true keeps a finalizer run from touching
		/// other managed objects.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// The prompt text joins the Value of two entries looked up in lang by their English
		/// sentences.
		/// </summary>
		void InitializeComponent(LLang lang)
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageBoxLang));
            this.button1 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(23, 95);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(86, 33);
            this.button1.TabIndex = 0;
            this.button1.Text = "French";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.Button1Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(249, 118);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(86, 33);
            this.button3.TabIndex = 2;
            this.button3.Text = "Cancel";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.Button3Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(23, 143);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(86, 33);
            this.button4.TabIndex = 3;
            this.button4.Text = "Spanish";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.Button4Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(130, 95);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(86, 33);
            this.button2.TabIndex = 4;
            this.button2.Text = "English";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.Button2Click);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(130, 143);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(86, 33);
            this.button5.TabIndex = 5;
            this.button5.Text = "Custom";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.Button5Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(23, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(302, 64);
            this.label1.TabIndex = 6;
            this.label1.Text = lang["The language of CRE Config doesn't correspond to the language configured in your product."].Value +
                lang["In which language of the product would you like to send the labels ?"].Value ;
            // 
            // MessageBoxLang
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(351, 215);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "MessageBoxLang";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TopMost = true;
            this.ResumeLayout(false);

		}
	}
}
