using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shows how far a file has been sent to the synth.
/// </summary>
public sealed class DataImportProgress : Form
{
    private readonly ProgressBar progressBar = new ProgressBar();

    public DataImportProgress()
    {
        ClientSize = new Size(360, 46);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        progressBar.Location = new Point(12, 12);
        progressBar.Size = new Size(336, 22);
        Controls.Add(progressBar);
    }

    /// <summary>
    /// Shows that current of total messages are sent.
    /// </summary>
    public void Progress(int current, int total)
    {
        progressBar.Maximum = total;
        progressBar.Value = System.Math.Min(current + 1, total);
        Application.DoEvents();
    }
}

/// <summary>
/// The one progress dialog of a file transfer.
/// </summary>
public static class ProgressDialogs
{
    private static DataImportProgress current;

    public static DataImportProgress CreateProgressControl(Form owner)
    {
        DestroyProgressControl();
        current = new DataImportProgress();
        current.Owner = owner;
        return current;
    }

    public static void DestroyProgressControl()
    {
        if (current != null)
        {
            current.Close();
            current.Dispose();
            current = null;
        }
    }
}
