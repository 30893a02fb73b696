/*
 * Drives the door orientation command through its dialog and checks which doors get a left or
 * right text in the orientation parameter. It also checks how DoorHandler.IsLeft turns flips,
 * mirroring and the chosen variant into a side. Drive queues the handlers for the dialog and its
 * sub-forms before clicking the ribbon button, because the forms open during that click.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitStandIn;
using TalriTor.DoorOrientation;
using Xunit;

namespace Calralia.Tests
{
    [Collection("addin")]
    public class DoorTests
    {
        public DoorTests(AddinFixture f) { }

        /// <summary>
        /// Finds a control by name anywhere in the form's tree; Single fails the test if the name
        /// is absent or repeated.
        /// </summary>
        static Control C(Form f, string name) => f.Controls.Find(name, true).Single();
        /// <summary>
        /// Joins the tags of doors 301 to 308 in id order; a door without the parameter shows as an
        /// empty slot between bars.
        /// </summary>
        static string Tags(Document doc) => string.Join("|", new[] { 301L, 302, 303, 304, 305, 306, 307, 308 }.Select(id => Tag(doc, id)));
        static string Tag(Document doc, long id) => doc.GetElement(new ElementId(id)).get_Parameter(DoorHandler.OrientationParamGuid)?.AsString() ?? "";

        /// <summary>Clicks the ribbon button and drives the dialog: reads what it shows, sets texts and variant, adds a family, saves (Yes).</summary>
        static string Drive(string left, string right, bool face, string addFamily)
        {
            string seen = null;
            T.OnNextForm<DoorForm>(f =>
            {
                // Captures what the dialog loaded: the second column of every row, both swing
                // texts, and whether the face variant is checked.
                seen = string.Join("|", ((ListView)C(f, "lvElements")).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text)) + "|" + C(f, "txtLeftSwing").Text + "|" + C(f, "txtRightSwing").Text + "|" + ((RadioButton)C(f, "rdVar1")).Checked;
                C(f, "txtLeftSwing").Text = left;
                C(f, "txtRightSwing").Text = right;
                ((RadioButton)C(f, face ? "rdVar1" : "rdVar0")).Checked = true;
                if (addFamily != null)
                {
                    // Registered before btnAddExc is clicked, so it handles the element picker
                    // that the click opens and picks the named family.
                    T.OnNextForm<ElementForm>(e =>
                    {
                        ((ListView)C(e, "lvElements")).Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == addFamily).Selected = true;
                        ((Button)C(e, "btnSelect")).PerformClick();
                    });
                    ((Button)C(f, "btnAddExc")).PerformClick();
                }
                // Saving is expected to show another form with a Yes button. The Windows Forms
                // timer ticks every 50 ms on the UI thread while that form waits, clicks Yes once
                // it finds it, and then stops and disposes itself.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var yes = Application.OpenForms.Cast<Form>().Where(x => !(x is DoorForm)).SelectMany(x => x.Controls.OfType<Button>()).FirstOrDefault(b => b.Text == "Yes");
                    if (yes == null) return;
                    timer.Stop(); timer.Dispose();
                    yes.PerformClick();
                };
                timer.Start();
                ((Button)C(f, "btnSave")).PerformClick();
            });
            Assert.Equal(Result.Succeeded, Host.ClickButton("btnDoorOrientation"));
            return seen;
        }

        [Fact]
        public void SavingSettingsWritesEveryDoorsOrientationButExceptedOnes()
        {
            var doc = T.Open("doors/doors.rvt");
            var handler = new DoorHandler();
            // Door 220 is marked before the dialog runs, so the saved list is expected to still
            // hold it.
            handler.InfoGenerator.SetDoorData(doc, new[] { new ElementId(220L) }, DoorCreated.SwingTop);
            Assert.StartsWith("Door Double|", Drive("L", "P", false, "Door Sliding"));
            // Doors 306 and 307 are the excepted ones and stay blank; every other door gets L or P
            // by its side.
            Assert.Equal("L|P|P|L|P|||L", Tags(doc));
            // After saving, the stored list holds 220, set beforehand, followed by 210.
            Assert.Equal(new long[] { 220, 210 }, handler.InfoGenerator.GetDoorReversedData(doc).Select(i => i.Value));

            // The second run sees what the first one saved: the added family, both texts, and the
            // swing-top variant.
            Assert.Equal("Door Double|Door Sliding|L|P|False", Drive("Levé", "Pravé", true, null));
            // With the face variant every side swaps: door 301, tagged L before, now gets the
            // right-hand text Pravé.
            Assert.Equal("Pravé|Levé|Levé|Pravé|Levé|||Pravé", Tags(doc));
            Assert.Equal(DoorCreated.Face, handler.InfoGenerator.GetDoorCreatedData(doc));
        }

        // Door 301: wall along +X, hinges at +X (hand), swings to +Y (facing): seen from +Y the hinges are on the left.
        // 303 is the mirrored one; 308 sits in a wall along +Y (hand +Y, facing -X).
        [Theory]
        [InlineData(301, false, false, true)]
        [InlineData(301, false, true, false)]
        [InlineData(301, true, false, false)]
        [InlineData(303, false, false, false)]
        [InlineData(308, false, false, true)]
        public void LeftOrRightFollowsFlipsMirrorAndVariant(long id, bool flipFacing, bool flipHand, bool left)
        {
            var doc = T.Open("doors/doors.rvt");
            var door = (FamilyInstance)doc.GetElement(new ElementId(id));
            using (var t = new Transaction(doc))
            {
                t.Start("flip");
                if (flipFacing) door.flipFacing();
                if (flipHand) door.flipHand();
                t.Commit();
            }
            // Either flip on its own moves door 301 to the other side, and the face variant always
            // gives the opposite answer.
            Assert.Equal(left, DoorHandler.IsLeft(door, DoorCreated.SwingTop));
            Assert.Equal(!left, DoorHandler.IsLeft(door, DoorCreated.Face));
        }
    }
}
