namespace melsadex.personal
{
    partial class frm_bitbootstrap
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lvw_packets = new System.Windows.Forms.ListView();
            this.col_time = new System.Windows.Forms.ColumnHeader();
            this.col_protocol = new System.Windows.Forms.ColumnHeader();
            this.col_source = new System.Windows.Forms.ColumnHeader();
            this.col_destination = new System.Windows.Forms.ColumnHeader();
            this.col_length = new System.Windows.Forms.ColumnHeader();
            this.txt_packet = new System.Windows.Forms.TextBox();
            this.tmr_packets = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lvw_packets
            // 
            this.lvw_packets.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.col_time,
            this.col_protocol,
            this.col_source,
            this.col_destination,
            this.col_length});
            this.lvw_packets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvw_packets.FullRowSelect = true;
            this.lvw_packets.HideSelection = false;
            this.lvw_packets.MultiSelect = false;
            this.lvw_packets.Name = "lvw_packets";
            this.lvw_packets.TabIndex = 0;
            this.lvw_packets.View = System.Windows.Forms.View.Details;
            this.lvw_packets.SelectedIndexChanged += new System.EventHandler(this.lvw_packets_SelectedIndexChanged);
            // 
            // col_time
            // 
            this.col_time.Text = "Time";
            this.col_time.Width = 100;
            // 
            // col_protocol
            // 
            this.col_protocol.Text = "Protocol";
            this.col_protocol.Width = 70;
            // 
            // col_source
            // 
            this.col_source.Text = "Source";
            this.col_source.Width = 180;
            // 
            // col_destination
            // 
            this.col_destination.Text = "Destination";
            this.col_destination.Width = 180;
            // 
            // col_length
            // 
            this.col_length.Text = "Length";
            this.col_length.Width = 70;
            // 
            // txt_packet
            // 
            this.txt_packet.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.txt_packet.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            this.txt_packet.Multiline = true;
            this.txt_packet.Name = "txt_packet";
            this.txt_packet.ReadOnly = true;
            this.txt_packet.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txt_packet.Size = new System.Drawing.Size(640, 200);
            this.txt_packet.TabIndex = 1;
            // 
            // tmr_packets
            // 
            this.tmr_packets.Enabled = true;
            this.tmr_packets.Interval = 100;
            this.tmr_packets.Tick += new System.EventHandler(this.tmr_packets_Tick);
            // 
            // frm_bitbootstrap
            // 
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.lvw_packets);
            this.Controls.Add(this.txt_packet);
            this.Name = "frm_bitbootstrap";
            this.Text = "BitStrap";
            this.Load += new System.EventHandler(this.frm_bitbootstrap_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frm_bitbootstrap_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView lvw_packets;
        private System.Windows.Forms.ColumnHeader col_time;
        private System.Windows.Forms.ColumnHeader col_protocol;
        private System.Windows.Forms.ColumnHeader col_source;
        private System.Windows.Forms.ColumnHeader col_destination;
        private System.Windows.Forms.ColumnHeader col_length;
        private System.Windows.Forms.TextBox txt_packet;
        private System.Windows.Forms.Timer tmr_packets;
    }
}
