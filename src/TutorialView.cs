/*
 * Runs a tutorial as an array of step objects with one active at a time, and steps forward and
 * back with wraparound at both ends. currentStep is the only state: each navigation handler
 * changes it and then calls ShowCurrentStep, which turns on the matching step and turns off the
 * rest. Leaving returns to the menu view inside the loading overlay callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialView : View
{
    /// <summary>
    /// Step pages in display order; an index here matches currentStep.
    /// </summary>
    public GameObject[] tutorialStep;
    /// <summary>
    /// Starts at 0 and is kept inside 0 to Length-1 by the wraps. Setup does not reset it.
    /// </summary>
    private int currentStep;

    public override void Setup(ViewParams viewParams)
    {
        this.ShowCurrentStep();
    }

    public void OnPreviousStep()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
        this.currentStep--;
        // Wraps from the first step to the last. Example: with 4 steps, going back from 0 gives 3.
        if (this.currentStep < 0)
        {
            this.currentStep = this.tutorialStep.Length - 1;
        }
        this.ShowCurrentStep();
    }

    public override void WalkedIn()
    {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.MAIN);
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
    }

    public override void WalkedOut()
    {
        SingletonMono<AudioManager>.I.StopMusic();
    }

    public void OnNext()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
        this.currentStep++;
        // Wraps from the last step to the first. Example: with 4 steps, 3 goes to 0.
        if (this.currentStep >= this.tutorialStep.Length)
        {
            this.currentStep = 0;
        }
        this.ShowCurrentStep();
    }

    /// <summary>
    /// Same behaviour as OnPreviousStep.
    /// </summary>
    public void OnPre()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
        this.currentStep--;
        if (this.currentStep < 0)
        {
            this.currentStep = this.tutorialStep.Length - 1;
        }
        this.ShowCurrentStep();
    }

    private void ShowCurrentStep()
    {
        int stepCount = this.tutorialStep.Length;
        for (int i = 0; i < stepCount; i++)
        {
            // Turns on only the step whose index equals currentStep and turns off all the others.
            this.tutorialStep[i].SetActive(i == this.currentStep);
        }
    }

    public void OnBack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(delegate ()
        {
            ViewManager.BackEmptyWithView(ViewIndex.MenuView, null, null);
        });
    }

    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }

    /// <summary>
    /// Same behaviour as OnNext.
    /// </summary>
    public void OnNextStep()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
        this.currentStep++;
        if (this.currentStep >= this.tutorialStep.Length)
        {
            this.currentStep = 0;
        }
        this.ShowCurrentStep();
    }

    /// <summary>
    /// Same behaviour as OnBack.
    /// </summary>
    public void OnBackButtonPressed()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
        SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(delegate ()
        {
            ViewManager.BackEmptyWithView(ViewIndex.MenuView, null, null);
        });
    }
}
