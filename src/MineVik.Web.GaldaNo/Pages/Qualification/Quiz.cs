/*
 * Implements a routed, role-restricted qualification quiz page whose markup is built by hand in
 * BuildRenderTree rather than from a template. On initialization it fetches the quiz through the
 * qualification client, then shows one question at a time, with per-question answers held in a
 * QuizInputForm keyed by question id. Answers are posted when the last question is submitted. The
 * returned verification then decides whether a passed or failed summary is rendered, each followed
 * by the list of missed questions. A single set of private state fields drives which branch
 * renders, and ClearQuiz followed by LoadQuiz resets that state for a retake.
 */
#pragma warning disable 1591

namespace MineVik.Web.GaldaNo.Pages.Qualification
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using MineVik.Components.PageTitle;
    using MineVik.Components.Quiz;
    using MineVik.Enums;
    using MineVik.Api.Models;
    using MineVik.Api.Models.Qualification;
    using MineVik.Components.Show;
    using MineVik.Data.Models;
    using MineVik.Services.HttpClients.Abstract;

    [Authorize(Roles = "local")]
    [Route("/qualification/quiz")]
    public class Quiz : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// Shared by every top-level section this page emits (loading, error, quiz, passed and
        /// failed) so they all have the same spacing and text size.
        /// </summary>
        private const string SectionCssClass = "sec-pt-100 text-18 pb-5";

        /// <summary>
        /// Starts true so the first render, which can happen before OnInitializedAsync finishes
        /// awaiting the quiz, shows the loading card instead of touching the still-null _quizItem.
        /// </summary>
        private bool _isLoading { get; set; } = true;
        /// <summary>
        /// When set, the error card takes priority over every branch except loading. This includes
        /// the quiz and result views, because BuildRenderTree checks it before _isTakingQuiz.
        /// </summary>
        private string _errorMessage { get; set; } = null;

        /// <summary>
        /// Flips to false only in the same step that stores a successful verification, so the
        /// pass/fail branches in BuildRenderTree only run after _quizVerification has been
        /// assigned.
        /// </summary>
        private bool _isTakingQuiz { get; set; } = true;
        /// <summary>
        /// Zero-based position in _quizItem.Questions. It is shown to the user as index + 1 and is
        /// kept between 0 and Questions.Count - 1 by the navigation handlers.
        /// </summary>
        private int _currentQuestionIndex { get; set; } = 0;
        private QuizItem _quizItem { get; set; } = null;
        private QuizQuestionItem _currentQuestion { get; set; } = null;
        /// <summary>
        /// Holds the checkbox/radio state for the question on screen and the accumulated answers
        /// that are posted on submit. It is replaced with a fresh instance on restart.
        /// </summary>
        private QuizInputForm _quizInputForm { get; set; } = new QuizInputForm();

        /// <summary>
        /// Validation message shown under the navigation buttons. It is separate from _errorMessage
        /// so a missing selection keeps the quiz visible instead of replacing it.
        /// </summary>
        private string _quizErrorMessage { get; set; } = null;

        /// <summary>
        /// Result of posting the answers; its IsCertified flag picks the passed or failed view, and
        /// its MissedQuestions count drives both score cards.
        /// </summary>
        private QuizVerification _quizVerification { get; set; } = null;

        [Inject]
        private NavigationManager Navigation { get; set; }
        [Inject]
        private MineVik.Services.HttpClients.Abstract.IQualificationClient QualificationClient { get; set; }
        [Inject]
        private MineVik.Services.HttpClients.Abstract.IWebPortalClient WebPortalClient { get; set; }

        [Inject]
        private ISiteUserClient SiteUserClient { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The base page renders its own content first, so everything below is appended after
            // it.
            base.BuildRenderTree(builder);

            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();

            // Branches are checked in a fixed order: loading, then error, then quiz, then
            // certified, then failed. Each branch returns early, so only one view is ever emitted.
            if (_isLoading)
            {
                // Each branch uses a different outer sequence number (1–5), so the diffing
                // algorithm treats switching views as replacing content rather than patching
                // unrelated elements.
                RenderCardSection(builder, 1, content =>
                {
                    content.OpenComponent<ShowLoading>(0);
                    content.CloseComponent();
                });
                return;
            }

            if (!string.IsNullOrWhiteSpace(_errorMessage))
            {
                RenderCardSection(builder, 2, content =>
                {
                    content.OpenComponent<ShowError>(0);
                    content.AddAttribute(1, "ErrorMessage", _errorMessage);
                    content.CloseComponent();
                });
                return;
            }

            if (_isTakingQuiz)
            {
                builder.OpenRegion(3);
                RenderQuiz(builder);
                builder.CloseRegion();
                return;
            }

            // Reached only after a successful submit has set _isTakingQuiz to false, which is also
            // when _quizVerification was assigned.
            if (_quizVerification.IsCertified)
            {
                builder.OpenRegion(4);
                RenderPassed(builder);
                builder.CloseRegion();
                return;
            }

            builder.OpenRegion(5);
            RenderFailed(builder);
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps arbitrary content in the standard section/container/card/row markup. The region
        /// gives the helper its own sequence-number scope, so callers can pass any sequence and the
        /// inner numbers can restart at 0.
        /// </summary>
        private static void RenderCardSection(RenderTreeBuilder builder, int sequence, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", SectionCssClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "sm-container");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-content-wrapper");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");
            builder.AddContent(8, content);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the current question, its answers, a progress dot per question and the
        /// Prev/Next/Submit buttons. It relies on SetQuestion having already set _currentQuestion.
        /// </summary>
        private void RenderQuiz(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", SectionCssClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "sm-container");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-content-wrapper");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-lg-6 mb-3 mb-lg-0");
            builder.OpenElement(10, "h4");
            builder.AddAttribute(11, "class", "sm-title-2 fw-bold d-flex");
            builder.OpenElement(12, "span");
            // Shows a 1-based question number; for example, index 0 renders as "1".
            builder.AddContent(13, _currentQuestionIndex + 1);
            builder.CloseElement();
            builder.AddMarkupContent(14, ".&nbsp; ");
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "id", "LabelTakeTest_Question");
            // The question text is cast to MarkupString, so any HTML it contains is rendered as
            // markup rather than shown as literal text.
            builder.AddContent(17, (MarkupString)_currentQuestion.Question);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-lg-6 ps-3");
            // Answers are rendered inside their own region because RenderAnswers restarts its
            // sequence numbers at 0.
            builder.OpenRegion(20);
            RenderAnswers(builder);
            builder.CloseRegion();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "dot-pagination d-flex flex-wrap align-items-center mt-4 mt-lg-5 justify-content-center");
            if (_quizItem != null)
            {
                // Emits one span per question, reusing sequence 23 on each iteration as loops in
                // render trees do. Only the span whose index equals _currentQuestionIndex gets
                // "active"; with 5 questions on index 2, the third dot is highlighted.
                for (int i = 0; i < _quizItem.Questions.Count; i++)
                {
                    builder.OpenElement(23, "span");
                    builder.AddAttribute(24, "class", _currentQuestionIndex == i ? "active" : string.Empty);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            // For example, with 10 questions the last index is 9. At index 9 the Next button is
            // hidden and Submit is shown; at every earlier index it is the reverse.
            bool isLastQuestion = _currentQuestionIndex == _quizItem.Questions.Count - 1;

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "text-center mt-3 mt-lg-4");
            // All three buttons are always present in the tree and toggled with the d-none class.
            // Previous is hidden only at index 0.
            RenderNavButton(builder, 27, "ButtonTakeTest_Previous",
                "btn btn-arrow-reverse bg-danger " + (_currentQuestionIndex == 0 ? "d-none" : string.Empty),
                "PREV. QUESTION", ButtonTakeTest_Previous_Click);
            builder.AddMarkupContent(28, " ");
            RenderNavButton(builder, 29, "ButtonTakeTest_Next",
                "btn btn-blue-arrow " + (isLastQuestion ? "d-none" : string.Empty),
                "NEXT QUESTION", ButtonTakeTest_Next_Click);
            builder.AddMarkupContent(30, " ");
            RenderNavButton(builder, 31, "ButtonTakeTest_CompleteTest",
                "btn btn-blue-arrow " + (isLastQuestion ? string.Empty : "d-none"),
                "SUBMIT ANSWERS", ButtonTakeTest_CompleteTest_Click);
            // Appears only when a Next or Submit click found no selection. The other handlers
            // reset it to an empty string, which this check treats the same as null.
            if (!string.IsNullOrWhiteSpace(_quizErrorMessage))
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "requiredstar mt-3");
                builder.AddContent(34, _quizErrorMessage);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Chooses the input set by the question's type id: four radios for multiple choice, two
        /// radios for true/false, and four independent checkboxes for select-all. Any other type id
        /// renders no answers.
        /// </summary>
        private void RenderAnswers(RenderTreeBuilder builder)
        {
            switch ((QuestionTypeEnum)_currentQuestion.QuestionTypeId)
            {
                case QuestionTypeEnum.MultipleChoice:
                    // Each call gets a distinct region sequence (0–9 across all cases), so moving
                    // between question types does not reuse sequences for different inputs.
                    RenderAnswerOption(builder, 0, "radio", "RadioButtonTakeTest_AnswerMC1", "LabelTakeTest_AnswerMC1", "1", _quizInputForm.IsAnswer1Checked, _currentQuestion.Answer1, HandleRadioAnswerChanged);
                    RenderAnswerOption(builder, 1, "radio", "RadioButtonTakeTest_AnswerMC2", "LabelTakeTest_AnswerMC2", "2", _quizInputForm.IsAnswer2Checked, _currentQuestion.Answer2, HandleRadioAnswerChanged);
                    RenderAnswerOption(builder, 2, "radio", "RadioButtonTakeTest_AnswerMC3", "LabelTakeTest_AnswerMC3", "3", _quizInputForm.IsAnswer3Checked, _currentQuestion.Answer3, HandleRadioAnswerChanged);
                    RenderAnswerOption(builder, 3, "radio", "RadioButtonTakeTest_AnswerMC4", "LabelTakeTest_AnswerMC4", "4", _quizInputForm.IsAnswer4Checked, _currentQuestion.Answer4, HandleRadioAnswerChanged);
                    break;
                case QuestionTypeEnum.TrueFalse:
                    // True/false reuses answer slots 1 and 2 and the values "1"/"2". As a result,
                    // HandleRadioAnswerChanged parses them exactly as it does multiple-choice
                    // options.
                    RenderAnswerOption(builder, 4, "radio", "RadioButtonTakeTest_AnswerTrue", "LabelTakeTest_AnswerTrue", "1", _quizInputForm.IsAnswer1Checked, _currentQuestion.Answer1, HandleRadioAnswerChanged);
                    RenderAnswerOption(builder, 5, "radio", "RadioButtonTakeTest_AnswerFalse", "LabelTakeTest_AnswerFalse", "2", _quizInputForm.IsAnswer2Checked, _currentQuestion.Answer2, HandleRadioAnswerChanged);
                    break;
                case QuestionTypeEnum.SelectAll:
                    // Select-all needs one handler per checkbox because each sets its own
                    // IsAnswerNChecked flag, whereas radios share one handler that receives the
                    // chosen value.
                    RenderAnswerOption(builder, 6, "checkbox", "CheckBoxTakeTest_AnswerSA1", "LabelTakeTest_AnswerSA1", "1", _quizInputForm.IsAnswer1Checked, _currentQuestion.Answer1, HandleCheckBox1AnswerChanged);
                    RenderAnswerOption(builder, 7, "checkbox", "CheckBoxTakeTest_AnswerSA2", "LabelTakeTest_AnswerSA2", "2", _quizInputForm.IsAnswer2Checked, _currentQuestion.Answer2, HandleCheckBox2AnswerChanged);
                    RenderAnswerOption(builder, 8, "checkbox", "CheckBoxTakeTest_AnswerSA3", "LabelTakeTest_AnswerSA3", "3", _quizInputForm.IsAnswer3Checked, _currentQuestion.Answer3, HandleCheckBox3AnswerChanged);
                    RenderAnswerOption(builder, 9, "checkbox", "CheckBoxTakeTest_AnswerSA4", "LabelTakeTest_AnswerSA4", "4", _quizInputForm.IsAnswer4Checked, _currentQuestion.Answer4, HandleCheckBox4AnswerChanged);
                    break;
            }
        }

        /// <summary>
        /// Builds one labelled input. Every option shares the name "selectedAnswer", so radios of
        /// the same question are mutually exclusive in the browser. The checked attribute is
        /// re-applied from the form state on every render.
        /// </summary>
        private void RenderAnswerOption(RenderTreeBuilder builder, int sequence, string inputType, string inputId, string labelId, string value, bool isChecked, string answer, Func<ChangeEventArgs, Task> onChange)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-check mb-3 ms-3");
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", inputType);
            builder.AddAttribute(4, "class", "form-check-input");
            builder.AddAttribute(5, "id", inputId);
            builder.AddAttribute(6, "name", "selectedAnswer");
            builder.AddAttribute(7, "checked", isChecked);
            // This value string is what HandleRadioAnswerChanged receives and parses as the answer
            // number.
            builder.AddAttribute(8, "value", value);
            // The callback is created with this page as receiver, so the page re-renders after the
            // handler completes.
            builder.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, onChange));
            builder.CloseElement();
            builder.AddMarkupContent(10, " ");
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "form-check-label");
            builder.AddAttribute(13, "id", labelId);
            // Answer text is also rendered as markup rather than escaped text.
            builder.AddContent(14, (MarkupString)answer);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a button whose label is italicised and followed by a white arrow icon. The click
        /// delegate is wrapped so the page re-renders after it runs.
        /// </summary>
        private void RenderNavButton(RenderTreeBuilder builder, int sequence, string id, string cssClass, string label, Func<Task> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "id", id);
            builder.AddAttribute(2, "class", cssClass);
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddMarkupContent(4, $"<i>{label}</i> " + ArrowIcon("white"));
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns an inline SVG arrow as an HTML string. The color argument is inserted into both
        /// the fill of the head and the stroke of the shaft, so callers can match it to the button
        /// background.
        /// </summary>
        private static string ArrowIcon(string color) =>
            "<span class=\"icon\"><svg viewBox=\"0 0 39 10\" fill=\"none\">" +
            $"<path d=\"M39 5.00515L30.6457 0V10L39 5.00515Z\" fill=\"{color}\"></path> " +
            $"<path d=\"M31.4106 4.87127H0\" stroke=\"{color}\" stroke-width=\"2.8\" stroke-miterlimit=\"10\"></path>" +
            "</svg></span>";

        /// <summary>
        /// Renders one score tile with a caption and a count. The labelId lets the passed and
        /// failed views give their tiles distinct element ids.
        /// </summary>
        private static void RenderScoreCard(RenderTreeBuilder builder, int sequence, string cardStyle, string caption, string labelId, int count)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-lg-3 col-6 mb-3");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", $"card-sm-wrap {cardStyle} h-100");
            builder.AddMarkupContent(4, $"<p>{caption}</p>");
            builder.OpenElement(5, "h2");
            builder.AddAttribute(6, "class", "text-36 fw-bold");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "id", labelId);
            builder.AddContent(9, count);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Correct answers are derived as total questions minus missed ones. For example, 10
        /// questions with 2 missed shows 8 correct and 2 incorrect.
        /// </summary>
        private void RenderPassed(RenderTreeBuilder builder)
        {
            int missedCount = _quizVerification.MissedQuestions.Count;

            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", SectionCssClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "sm-container");
            builder.AddMarkupContent(4, "<h2 class=\"sm-title mb-4\">You Are Now Qualified</h2>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");
            RenderScoreCard(builder, 7, "car-style-1", "You answered correctly:", "LabelPassingScore_Pass", _quizItem.Questions.Count - missedCount);
            RenderScoreCard(builder, 8, "car-style-2", "You answered incorrectly:", "LabelPassedIncorrectCount", missedCount);
            // The passed view's continue action is a plain link back to the qualification page,
            // not a handler on this page.
            builder.AddMarkupContent(9,
                "<div class=\"col-lg-6 mb-3\"><div class=\"card-sm-wrap car-style-3 h-100\">" +
                "<p class=\"mb-1\">Result</p>" +
                "<h2 class=\"text-36 fw-bold mb-3\">Congratulations! YOU PASSED</h2>" +
                "<a id=\"HyperLinkPassedPrintCertificate\" class=\"btn btn-blue-arrow\" href=\"qualification\"> NEXT " +
                ArrowIcon("#00B989") +
                "</a></div></div>");
            builder.CloseElement();
            // Missed questions are listed even on a pass, since a passing result can still include
            // misses.
            builder.OpenRegion(10);
            RenderMissedQuestions(builder);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Uses the same score arithmetic as RenderPassed, but offers two actions instead of a
        /// link. REVIEW fetches the review-materials URL and TAKE AGAIN resets and reloads the
        /// quiz.
        /// </summary>
        private void RenderFailed(RenderTreeBuilder builder)
        {
            int missedCount = _quizVerification.MissedQuestions.Count;

            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", SectionCssClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "sm-container");
            builder.AddMarkupContent(4, "<h2 class=\"sm-title mb-4\">You Did Not Qualify</h2>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");
            RenderScoreCard(builder, 7, "car-style-1", "You answered correctly:", "LabelActualScore", _quizItem.Questions.Count - missedCount);
            RenderScoreCard(builder, 8, "car-style-2", "You answered incorrectly:", "LabelFailedIncorrectCount", missedCount);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-lg-6 mb-3");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "card-sm-wrap bg-danger car-style-4 h-100");
            builder.AddMarkupContent(13, "<p class=\"mb-1\">Result</p>");
            builder.AddMarkupContent(14, "<h2 class=\"text-36 fw-bold mb-3\">Sorry! <br>YOU DIDN’T PASS</h2>");

            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "id", "ButtonFailedTest_TryAgain");
            builder.AddAttribute(17, "class", "btn px-3 me-2 mb-2");
            // Despite its TryAgain id, this button invokes ReviewMaterials, while the TAKE AGAIN
            // button below invokes RestartQuiz.
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReviewMaterials));
            builder.AddContent(19, "REVIEW");
            builder.CloseElement();

            builder.AddMarkupContent(20, " ");

            builder.OpenElement(21, "button");
            builder.AddAttribute(22, "id", "LinkButtonRetakeQuiz");
            builder.AddAttribute(23, "class", "btn btn-blue-arrow mb-2");
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RestartQuiz));
            builder.AddMarkupContent(25, " TAKE AGAIN " + ArrowIcon("#FB3838"));
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenRegion(26);
            RenderMissedQuestions(builder);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits nothing, not even the heading, when there are no missed questions. Otherwise it
        /// renders each missed question's number and text, followed by an AnswerBreakdown component
        /// that receives the whole MissedQuestion.
        /// </summary>
        private void RenderMissedQuestions(RenderTreeBuilder builder)
        {
            if (!_quizVerification.MissedQuestions.Any())
            {
                return;
            }

            builder.AddMarkupContent(0, "<h2 class=\"sm-title2 fw-bold mb-3 mt-4\">Questions you missed:</h2>");

            for (int x = 0; x < _quizVerification.MissedQuestions.Count; x++)
            {
                // ElementAt is used because MissedQuestions is indexed through LINQ here rather
                // than with an indexer.
                MissedQuestion missedQuestion = _quizVerification.MissedQuestions.ElementAt(x);

                // The same sequence numbers are reused on every iteration, as loop bodies in
                // render trees do.
                builder.OpenElement(1, "span");
                builder.AddAttribute(2, "class", "d-block");
                builder.OpenElement(3, "span");
                builder.AddAttribute(4, "id", "LabelIncorrectAnswer_Count");
                builder.AddContent(5, missedQuestion.QuestionNumber);
                builder.CloseElement();
                builder.AddMarkupContent(6, ".&nbsp; ");
                builder.OpenElement(7, "span");
                builder.AddAttribute(8, "id", "LabelIncorrectAnswer_Question");
                builder.AddContent(9, missedQuestion.QuestionText);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenComponent<AnswerBreakdown>(10);
                builder.AddAttribute(11, "MissedQuestion", missedQuestion);
                builder.CloseComponent();
            }
        }

        protected override async Task OnInitializedAsync() =>
            await LoadQuiz();

        private async Task LoadQuiz()
        {
            // Fetches the quiz from the qualification API; a null response and an error response
            // are both treated as failure.
            ApiResponse<QuizItem> response = await QualificationClient.GetQuiz();

            // Cleared before checking the result so both outcomes leave the loading view: either
            // the quiz renders or the error card does.
            _isLoading = false;

            if (response != null && !response.IsError)
            {
                _quizItem = response.Data;

                // Loads the question at the current index (0 on first load or after ClearQuiz)
                // into _currentQuestion and the form.
                await SetQuestion();
            }
            else
            {
                _errorMessage = "Failed to load quiz.";
            }
        }

        /// <summary>
        /// Returns every field to its initial value, including _isLoading = true. This lets the
        /// page show the loading card again while LoadQuiz awaits on a retake.
        /// </summary>
        private void ClearQuiz()
        {
            _isLoading = true;
            _isTakingQuiz = true;
            _errorMessage = null;

            _currentQuestionIndex = 0;
            _quizItem = null;
            _currentQuestion = null;
            _quizInputForm = new QuizInputForm();
            _quizErrorMessage = null;
            _quizVerification = null;
        }

        /// <summary>
        /// Resetting must come before loading. Otherwise LoadQuiz would reuse the old index,
        /// answers and verification, and _isTakingQuiz would stay false.
        /// </summary>
        private async Task RestartQuiz()
        {
            ClearQuiz();

            await LoadQuiz();
        }

        private async Task ReviewMaterials()
        {
            // Asks the portal for the review-materials URL and, on success, performs a full
            // browser navigation to it with forceLoad.
            ApiResponse<string> response = await WebPortalClient.GetScormUrlWeb();

            if (response != null && !response.IsError)
            {
                Navigation.NavigateTo(response.Data, forceLoad: true);
            }
            else
            {
                // Because BuildRenderTree checks _errorMessage before the result views, a failure
                // here replaces the failed-quiz summary with the error card.
                _errorMessage = "Failed to load qualification deck.";
            }
        }

        /// <summary>
        /// Makes the question at _currentQuestionIndex current, then has the form load whatever
        /// state it holds for that question's id. Callers must keep the index in range before
        /// calling.
        /// </summary>
        private async Task SetQuestion()
        {
            _currentQuestion = _quizItem.Questions.ElementAt(_currentQuestionIndex);

            _quizInputForm.LoadAnswers(_currentQuestion.QuestionId);
        }

        /// <summary>
        /// Moving back needs no selection check. The index is decremented only when above 0, then
        /// the stored answers for the earlier question are loaded.
        /// </summary>
        protected async Task ButtonTakeTest_Previous_Click()
        {
            if (_currentQuestionIndex > 0)
            {
                _quizErrorMessage = string.Empty;

                _currentQuestionIndex--;

                await SetQuestion();
            }
        }

        /// <summary>
        /// Moving forward is refused with a message until something is selected. Otherwise the
        /// form's Clear is called before the index advances, and SetQuestion then loads the next
        /// question's stored state. The guard keeps the index below the last position.
        /// </summary>
        protected async Task ButtonTakeTest_Next_Click()
        {
            if (_currentQuestionIndex < _quizItem.Questions.Count - 1)
            {
                if (!_quizInputForm.IsAnyAnswerSelected())
                {
                    _quizErrorMessage = "You must select an answer.";
                }
                else
                {
                    _quizErrorMessage = string.Empty;

                    _quizInputForm.Clear();

                    _currentQuestionIndex++;

                    await SetQuestion();
                }
            }
        }

        /// <summary>
        /// Only acts on the last question, after the same selection check as Next. It posts the
        /// form's collected QuizAnswers; success stores the verification and leaves quiz mode,
        /// while failure sets the page-level error card.
        /// </summary>
        protected async Task ButtonTakeTest_CompleteTest_Click()
        {
            if (_currentQuestionIndex == _quizItem.Questions.Count - 1)
            {
                if (!_quizInputForm.IsAnyAnswerSelected())
                {
                    _quizErrorMessage = "You must select an answer.";
                }
                else
                {
                    _quizErrorMessage = string.Empty;

                    ApiResponse<QuizVerification> response = await QualificationClient.PostQuizAnswers(_quizInputForm.QuizAnswers);

                    if (response != null && !response.IsError)
                    {
                        _quizVerification = response.Data;

                        _isTakingQuiz = false;
                    }
                    else
                    {
                        _errorMessage = "Failed to submit quiz answers.";
                    }
                }
            }
        }

        /// <summary>
        /// A checkbox change delivers a boolean in e.Value. A null value is treated as unchecked,
        /// after which the form saves the current selection under the current question's id. The
        /// other three checkbox handlers follow the same pattern for their slots.
        /// </summary>
        protected async Task HandleCheckBox1AnswerChanged(ChangeEventArgs e)
        {
            _quizInputForm.IsAnswer1Checked = (bool?)e.Value ?? false;

            _quizInputForm.SaveAnswers(_currentQuestion.QuestionId);
        }

        protected async Task HandleCheckBox2AnswerChanged(ChangeEventArgs e)
        {
            _quizInputForm.IsAnswer2Checked = (bool?)e.Value ?? false;

            _quizInputForm.SaveAnswers(_currentQuestion.QuestionId);
        }

        protected async Task HandleCheckBox3AnswerChanged(ChangeEventArgs e)
        {
            _quizInputForm.IsAnswer3Checked = (bool?)e.Value ?? false;

            _quizInputForm.SaveAnswers(_currentQuestion.QuestionId);
        }

        protected async Task HandleCheckBox4AnswerChanged(ChangeEventArgs e)
        {
            _quizInputForm.IsAnswer4Checked = (bool?)e.Value ?? false;

            _quizInputForm.SaveAnswers(_currentQuestion.QuestionId);
        }

        /// <summary>
        /// Radio changes deliver the option's value string ("1" to "4"). It is parsed to an int,
        /// handed to SetRadioAnswer, and the selection is then saved under the current question's
        /// id.
        /// </summary>
        protected async Task HandleRadioAnswerChanged(ChangeEventArgs e)
        {
            int answer = int.Parse(e.Value.ToString());

            _quizInputForm.SetRadioAnswer(answer);

            _quizInputForm.SaveAnswers(_currentQuestion.QuestionId);
        }
    }
}

#pragma warning restore 1591
