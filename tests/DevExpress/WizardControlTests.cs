using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using Xunit;

namespace Tests.XtraWizard
{
	/// <summary>
	/// The wizard stand-in on a shown form, driven through its own buttons as a user would.
	/// </summary>
	public class WizardControlTests
	{
		private sealed class Shown : IDisposable
		{
			private readonly Form form = new Form();

			public Shown()
			{
				Wizard = new WizardControl { Dock = DockStyle.Fill, PreviousText = "Back", NextText = "Next", FinishText = "Finish", CancelText = "Cancel" };
				Pages = new BaseWizardPage[] { new WelcomeWizardPage { Text = "One" }, new WizardPage { Text = "Two" }, new CompletionWizardPage { Text = "Three" } };
				Wizard.Pages.AddRange(Pages);
				form.Controls.Add(Wizard);
				form.Show();
				Application.DoEvents();
			}

			public WizardControl Wizard { get; private set; }

			public BaseWizardPage[] Pages { get; private set; }

			public Button Button(string text)
			{
				return Wizard.Controls.OfType<Button>().Single(b => b.Text == text);
			}

			public void Click(string text)
			{
				Button(text).PerformClick();
				Application.DoEvents();
			}

			public void Dispose()
			{
				form.Dispose();
			}
		}

		[Fact]
		public void BackAndNextShowOnePageAtATimeAndSkipInvisiblePages()
		{
			using (var ui = new Shown())
			{
				Assert.Same(ui.Pages[0], ui.Wizard.SelectedPage);
				Assert.False(ui.Button("Back").Enabled);
				ui.Click("Next");
				Assert.Same(ui.Pages[1], ui.Wizard.SelectedPage);
				Assert.True(((Control)ui.Pages[1]).Visible);
				Assert.False(((Control)ui.Pages[0]).Visible);
				ui.Click("Back");
				Assert.Same(ui.Pages[0], ui.Wizard.SelectedPage);

				ui.Pages[1].Visible = false;
				ui.Click("Next");
				Assert.Same(ui.Pages[2], ui.Wizard.SelectedPage);
				Assert.False(ui.Button("Next").Enabled);
				ui.Click("Back");
				Assert.Same(ui.Pages[0], ui.Wizard.SelectedPage);
			}
		}

		[Fact]
		public void SelectedPageChangingRedirectsOrCancelsTheMove()
		{
			using (var ui = new Shown())
			{
				WizardPageChangingEventArgs seen = null;
				ui.Wizard.SelectedPageChanging += (sender, e) =>
				{
					seen = e;
					if (e.PrevPage == ui.Pages[0] && e.Direction == Direction.Forward)
						e.Page = ui.Pages[2];
					else if (e.PrevPage == ui.Pages[2] && e.Direction == Direction.Backward)
						e.Cancel = true;
				};
				ui.Click("Next");
				Assert.Same(ui.Pages[2], ui.Wizard.SelectedPage);
				ui.Click("Back");
				Assert.Equal(Direction.Backward, seen.Direction);
				Assert.Same(ui.Pages[1], seen.Page);
				Assert.Same(ui.Pages[2], ui.Wizard.SelectedPage);

				// Setting SelectedPage is a move as well and goes through the handler.
				ui.Wizard.SelectedPage = ui.Pages[1];
				Assert.Same(ui.Pages[2], ui.Wizard.SelectedPage);
			}
		}

		[Fact]
		public void NextDoesNothingWhileAllowNextIsFalse()
		{
			using (var ui = new Shown())
			{
				ui.Pages[0].AllowNext = false;
				Assert.False(ui.Button("Next").Enabled);
				ui.Click("Next");
				Assert.Same(ui.Pages[0], ui.Wizard.SelectedPage);

				ui.Pages[0].AllowNext = true;
				Assert.True(ui.Button("Next").Enabled);
				ui.Click("Next");
				Assert.Same(ui.Pages[1], ui.Wizard.SelectedPage);
			}
		}

		[Fact]
		public void FinishOnTheLastPageRaisesFinishClick()
		{
			using (var ui = new Shown())
			{
				int finished = 0;
				ui.Wizard.FinishClick += (sender, e) => finished++;
				Assert.False(ui.Button("Finish").Enabled);
				ui.Click("Next");
				ui.Click("Next");
				Assert.True(ui.Button("Finish").Enabled);
				ui.Click("Finish");
				Assert.Equal(1, finished);
			}
		}
	}
}
