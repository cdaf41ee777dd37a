/*
 * Covers the qualification pages: the status content, the redirect for an employee on leave, and a
 * quiz of four steps mixing radio, true/false and checkbox questions. Previous and Next keep the
 * answers already given. The Answer helper drives each step. After completion the tests check the
 * result page, the missed-question breakdown and the stub employee's qualification status.
 */
using AngleSharp.Dom;

namespace MineVik.Web.GaldaNo.Tests.Profile;

public class QualificationTests : GaldaNoTestContext
{
    [Fact]
    public async Task Qualification_ShowsTheStatusContent()
    {
        await SignInAsync("100005");

        var cut = RenderApp("/qualification");

        cut.WaitForAssertion(() => Assert.Contains("<h2>Get qualified</h2>", cut.Markup));
        // Find throws when nothing matches, so this line by itself asserts that the quiz link is
        // present.
        cut.Find("a[href='qualification/quiz']");
    }

    [Fact]
    public async Task OnLeaveUser_LandsOnQualificationOnLeave()
    {
        await SignInAsync("100003");

        var cut = RenderApp("/qualification");

        cut.WaitForAssertion(() => Assert.EndsWith("/qualification-on-leave", CurrentUri));
    }

    /// <summary>
    /// Picks each given value on the current question, then clicks the given button. A radio input
    /// is changed to its own value and any other input is set to true. With no answers the step is
    /// submitted unanswered. The selector matches on value alone, so each value should match one
    /// input on the current question.
    /// </summary>
    private IRenderedComponent<App> Answer(IRenderedComponent<App> cut, string button, params string[] answers)
    {
        foreach (var answer in answers)
        {
            var input = cut.Find($"input[value='{answer}']");
            if (input.GetAttribute("type") == "radio") input.Change(answer); else input.Change(true);
        }
        cut.Find(button).Click();
        return cut;
    }

    private static IElement Question(IRenderedComponent<App> cut) => cut.Find("#LabelTakeTest_Question");

    [Fact]
    public async Task Quiz_WalksThroughEachType_KeepsAnswers_RefusesNoAnswer_AndCertifies()
    {
        await SignInAsync("100005");
        var cut = RenderApp("/qualification/quiz");
        cut.WaitForAssertion(() => Assert.Contains("When do you earn", Question(cut).TextContent));
        Assert.Equal(4, cut.FindAll("input[type=radio]").Count);

        // Next with nothing selected stays on the first question and shows the required-answer
        // message instead of advancing.
        Answer(cut, "#ButtonTakeTest_Next");
        cut.WaitForAssertion(() => Assert.Equal("You must select an answer.", cut.Find(".requiredstar").TextContent));
        Assert.Contains("When do you earn", Question(cut).TextContent);

        Answer(cut, "#ButtonTakeTest_Next", "2");
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("#RadioButtonTakeTest_AnswerTrue, #RadioButtonTakeTest_AnswerFalse").Count));
        Answer(cut, "#ButtonTakeTest_Next", "1");
        cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll("input[type=checkbox]").Count));
        // Ticks values 1 and 3 on the checkbox question, then goes back. The earlier true/false
        // choice is still checked, and moving forward again shows both ticks kept.
        Answer(cut, "#ButtonTakeTest_Previous", "1", "3");
        cut.WaitForAssertion(() => Assert.True(cut.Find("#RadioButtonTakeTest_AnswerTrue").HasAttribute("checked")));
        Assert.False(cut.Find("#RadioButtonTakeTest_AnswerFalse").HasAttribute("checked"));
        Answer(cut, "#ButtonTakeTest_Next");
        cut.WaitForAssertion(() => Assert.Equal(["1", "3"], cut.FindAll("input[type=checkbox][checked]").Select(i => i.GetAttribute("value"))));
        // This passes the checkbox question on its kept answers, then completes with 3 on the last
        // question. The result reads a passing score of 4 and the stub status becomes Certified.
        Answer(cut, "#ButtonTakeTest_Next");
        Answer(cut, "#ButtonTakeTest_CompleteTest", "3");

        cut.WaitForAssertion(() => Assert.Contains("You Are Now Qualified", cut.Markup));
        Assert.Equal("4", cut.Find("#LabelPassingScore_Pass").TextContent);
        Assert.Equal(MineVik.Api.Stub.QualificationStatus.Certified, StubState.FindEmployee("100005")!.QualificationStatus);
    }

    [Fact]
    public async Task Quiz_WithWrongAnswers_ListsTheMissedQuestions_ReviewOpensTheDeck_AndTakeAgainRestarts()
    {
        await SignInAsync("100005");
        var cut = RenderApp("/qualification/quiz");
        cut.WaitForAssertion(() => Question(cut));

        // Answering 1 on the first question, 1 on the true/false question, only 1 on the checkbox
        // question and 3 on the last gives two misses, listed as questions 1 and 3.
        Answer(cut, "#ButtonTakeTest_Next", "1");
        cut.WaitForAssertion(() => cut.Find("#RadioButtonTakeTest_AnswerTrue"));
        Answer(cut, "#ButtonTakeTest_Next", "1");
        cut.WaitForAssertion(() => cut.Find("input[type=checkbox]"));
        Answer(cut, "#ButtonTakeTest_Next", "1");
        cut.WaitForAssertion(() => Assert.Contains("Where do you ask", Question(cut).TextContent));
        Answer(cut, "#ButtonTakeTest_CompleteTest", "3");

        cut.WaitForAssertion(() => Assert.Contains("You Did Not Qualify", cut.Markup));
        Assert.Equal("2", cut.Find("#LabelFailedIncorrectCount").TextContent);
        Assert.Equal(["1", "3"], cut.FindAll("#LabelIncorrectAnswer_Count").Select(e => e.TextContent));
        // The breakdown for the checkbox question shows the single ticked answer beside the two
        // correct ones.
        Assert.Contains("Your answer: Bonus miles", cut.FindAll(".answer-breakdown")[1].TextContent);
        Assert.Contains("Correct answer: Bonus miles, First checked bag free", cut.FindAll(".answer-breakdown")[1].TextContent);
        // Failing leaves the status at NotStarted rather than setting a failed state.
        Assert.Equal(MineVik.Api.Stub.QualificationStatus.NotStarted, StubState.FindEmployee("100005")!.QualificationStatus);

        // Retake returns to the first question with no input checked, so answers from the failed
        // run are cleared.
        cut.Find("#LinkButtonRetakeQuiz").Click();
        cut.WaitForAssertion(() => Assert.Contains("When do you earn", Question(cut).TextContent));
        Assert.Empty(cut.FindAll("input[checked]"));
        Answer(cut, "#ButtonTakeTest_Next", "2");
        Answer(cut, "#ButtonTakeTest_Next", "1");
        Answer(cut, "#ButtonTakeTest_Next", "1", "3");
        // The second failed run offers try-again, which leaves the app for the external review
        // deck. The employee number is carried in its query string.
        Answer(cut, "#ButtonTakeTest_CompleteTest", "1");
        cut.WaitForAssertion(() => cut.Find("#ButtonFailedTest_TryAgain").Click());
        cut.WaitForAssertion(() => Assert.StartsWith("https://learning.example.com/scorm/cyvivel-qualification-deck?employeeNumber=100005", CurrentUri));
    }
}
