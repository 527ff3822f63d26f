/*
 * Shows a spinning strip of three images. Start shuffles the sprite list and then moves the three
 * images one step along it per physics update, until Parar clears the flag and plays a stop
 * animation on the Animator at normal speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardBehaviourScript : MonoBehaviour
{
    public Animator anim;
    public Image[] imagens;
    public Sprite[] sprites;
    public Image baixo, meio, cima;

    public RectTransform container;
    public float limiteBaixoY = -91.6f;
    public float pontoInicial = 126.8f;
    public float velocidade = 5;
    bool ativo = true;


    // Use this for initialization
    void Start()
    {
        StartCoroutine(Teste2());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Parar()
    {
        // The spin loop checks this flag only before each full pass, so the current pass through
        // the sprites still finishes.
        ativo = false;
        anim.speed = 1;
        anim.Play("ParadaAnimation");
    }

    void Shufler()
    {
        // Swaps each position with a random one anywhere in the array.
        for (int i = 0; i < sprites.Length; i++)
        {
            var imagem = sprites[i];
            int indexDoAleatorio = Random.Range(0, sprites.Length);
            sprites[i] = sprites[indexDoAleatorio];
            sprites[indexDoAleatorio] = imagem;
        }
    }

    IEnumerator Teste2()
    {
        Shufler();
        // At least three sprites are required, since index 2 is read directly.
        while (ativo)
        {
            baixo.sprite = sprites[0];
            meio.sprite = sprites[1];
            cima.sprite = sprites[2];
            for (int i = 2; i < sprites.Length; i++)
            {
                baixo.sprite = sprites[i - 1];
                meio.sprite = sprites[i];
                // At the last index the top image wraps to sprites[0], so with five sprites the
                // windows run 1-2-3, 2-3-4 and 3-4-0.
                if (i + 1 == sprites.Length)
                {
                    cima.sprite = sprites[0];
                }
                else
                {
                    cima.sprite = sprites[i + 1];
                }
                yield return new WaitForFixedUpdate();
            }
        }
    }

    /// <summary>
    /// Moves each image down with a Lerp toward a point velocidade lower, using fixedDeltaTime as
    /// the fraction. Once an image reaches limiteBaixoY, it is placed pontoInicial above the last
    /// image's position, for 63 steps per pass while ativo stays true.
    /// </summary>
    IEnumerator Teste()
    {
        Vector2 proximaPosicao = new Vector2();
        while (ativo)
        {

            for (int i = 1; i < 64; i++)
            {
                foreach (var item in imagens)
                {
                    proximaPosicao.x = item.rectTransform.localPosition.x;
                    proximaPosicao.y = item.rectTransform.localPosition.y;
                    proximaPosicao.y -= velocidade;
                    item.rectTransform.localPosition = Vector2.Lerp(item.rectTransform.localPosition, proximaPosicao, Time.fixedDeltaTime);
                    if (item.rectTransform.localPosition.y <= limiteBaixoY)
                    {
                        proximaPosicao.y = imagens[imagens.Length - 1].rectTransform.position.y + pontoInicial;
                        item.rectTransform.localPosition = proximaPosicao;
                    }
                }


                yield return new WaitForFixedUpdate();
            }

        }
    }
}
