/*
 * Holds a fully connected feed-forward network whose neuron values pass through tanh, with no bias
 * terms, plus a fitness score used to rank it. A layer-size array is copied in, then InitNeurons
 * builds one value array per layer and InitWeights fills one random weight per link. InitWeights
 * reads neurons, so that order must hold. Copies and mutated copies overwrite the fresh random
 * weights with the parent's, and Mutate then alters them at random. SaveNeuralNetwork and
 * LoadNeuralNetwork store and rebuild the layer sizes and every weight through PlayerPrefs keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

 public class NeuralNetwork : MonoBehaviour {

    /// <summary>
    /// Neuron count per layer, input layer first and output layer last; every other array is shaped
    /// from it.
    /// </summary>
    protected int[] layers;
    /// <summary>
    /// neurons[i][j] holds the latest value of neuron j in layer i, and FeedForward overwrites
    /// these values on each call.
    /// </summary>
    protected float[][] neurons;
    /// <summary>
    /// weights[i][j][k] scales neuron k of layer i into neuron j of layer i+1, so there is one
    /// entry fewer than there are layers. For layers {3,6,3,2} the shapes are 6x3, 3x6 and 2x3, 42
    /// weights in all.
    /// </summary>
    protected float[][][] weights;
    public float fitness;

    public NeuralNetwork(int[] layers)
    {
        // The sizes are copied element by element, so later changes to the caller's array do not
        // reshape this network.
        this.layers = new int[layers.Length];
        for( int i = 0; i< layers.Length; i++)
        {
            this.layers[i] = layers[i];
        }

        InitNeurons();
        InitWeights();
    }

    public void InicializeCopy(NeuralNetwork copyNetwork)
    {
        layers = new int[copyNetwork.layers.Length];
        for(int i = 0; i<copyNetwork.layers.Length; i++)
        {
            layers[i] = copyNetwork.layers[i];
        }

        InitNeurons();
        InitWeights();
        // Shapes match because the layer sizes were just copied from copyNetwork, and the values
        // are copied one by one, so the two networks do not share weight arrays afterward.
        CopyWeights(copyNetwork.weights);
    }

    /// <summary>
    /// Leaves every array null, so Inicialize, InicializeCopy or InicializeMutated must run before
    /// FeedForward, Mutate or saving.
    /// </summary>
    public NeuralNetwork()
    {
        
    }

    public void Inicialize(int[] layers)
    {
        this.layers = new int[layers.Length];
        for (int i = 0; i < layers.Length; i++)
        {
            this.layers[i] = layers[i];
        }

        InitNeurons();
        InitWeights();
    }

    public void InicializeMutated(NeuralNetwork copyNetwork, float mutationRate = 100)
    {
        layers = new int[copyNetwork.layers.Length];
        for (int i = 0; i < copyNetwork.layers.Length; i++)
        {
            layers[i] = copyNetwork.layers[i];
        }

        InitNeurons();
        InitWeights();
        CopyWeights(copyNetwork.weights);
        // The copy starts identical to its parent, so Mutate is the only source of difference
        // between them.
        Mutate(mutationRate);
    }


    /// <summary>
    /// Walks the shape of this network's own weights, so copyWeights must be at least that large in
    /// every dimension or an index error is thrown.
    /// </summary>
    protected void CopyWeights(float[][][] copyWeights)
    {
        for(int i=0;i<weights.Length;i++)
        {
            for(int j=0;j<weights[i].Length;j++)
            {
                for(int k=0;k<weights[i][j].Length;k++)
                {
                    weights[i][j][k] = copyWeights[i][j][k];
                }
            }
        }
    }

    protected void InitNeurons()
    {
        List<float[]> neuronsList = new List<float[]>();

        for (int i = 0; i < layers.Length; i++)
        {
            neuronsList.Add(new float[layers[i]]);
        }

        neurons = neuronsList.ToArray();
    }

    protected void InitWeights()
    {
        List<float[][]> weightsList = new List<float[][]>();

        // Starts at 1 because the input layer has no incoming weights.
        for (int i = 1; i < layers.Length; i++)
        {

            List<float[]> layerWeightsList = new List<float[]>();

            int neuronsInPreviousLayer = layers[i - 1];

            // neurons[i] must already exist here, which is why InitNeurons runs first.
            for (int j = 0; j < neurons[i].Length; j++)
            {
                float[] neuronWeights = new float[neuronsInPreviousLayer];

                for (int k = 0; k < neuronsInPreviousLayer; k++)
                {
                    //          give random weights to neuron weights
                    neuronWeights[k] = UnityEngine.Random.Range(-.5f, .5f);
                }

                layerWeightsList.Add(neuronWeights);
            }

            weightsList.Add(layerWeightsList.ToArray());
        }

        weights = weightsList.ToArray();
    }

    public float[] FeedForward(float[] inputs)
    {
        //          add inputs to the neuron matrix
        for (int i = 0; i < neurons[0].Length; i++)
        {
            // inputs must hold at least as many values as the input layer; extra entries are
            // ignored, and input values are stored without tanh.
            neurons[0][i] = inputs[i];
        }

        for (int i = 1; i < layers.Length; i++)
        {
            for (int j = 0; j < neurons[i].Length; j++)
            {
                float value = 0f;
                for (int k = 0; k < neurons[i - 1].Length; k++)
                {
                    // Weighted sum over every neuron of the previous layer; with no bias, an
                    // all-zero previous layer yields tanh(0) = 0.
                    value += weights[i - 1][j][k] * neurons[i - 1][k];
                }
                // Tanh keeps each hidden and output value strictly between -1 and 1.
                neurons[i][j] = (float)Math.Tanh(value);
            }
        }

        // Returns the internal output-layer array itself, so the next call overwrites values a
        // caller kept.
        return neurons[neurons.Length - 1];
    }

    public void Mutate(float mutationRate = 100)
    {
        // Records whether any weight drew a number at or below 15, the highest threshold that
        // changes a weight.
        bool mut = false;
        for (int i = 0; i < weights.Length; i++)
        {
            for (int j = 0; j < weights[i].Length; j++)
            {
                for (int k = 0; k < weights[i][j].Length; k++)
                {
                    float weight = weights[i][j][k];

                    //          mutate weights

                    float randomNumber = UnityEngine.Random.Range(0f, mutationRate);
                    if (randomNumber <= 15f)
                        mut = true;
                    // With the default rate of 100, each weight is negated with a chance of about
                    // 2%, re-randomized about 3%, scaled by 1x to 2x about 5%, scaled by 0x to 1x
                    // about 5%, and left alone about 85%. A rate of 15 or less sends every weight
                    // into one of these branches.
                    if (randomNumber <= 2f )
                    {
                        //negate weight
                        weight *= -1f;
                    }
                    else if (randomNumber <= 5f )
                    {
                        //give completely random number
                        weight = UnityEngine.Random.Range(-0.5f, 0.5f);
                    }
                    else if (randomNumber <= 10f )
                    {
                        //increase weight by up to 100%
                        float factor = UnityEngine.Random.Range(0f, 1f) + 1f;
                        weight *= factor;
                    }
                    else if (randomNumber <= 15f)
                    {
                        //decrease weight by up to 100%
                        float factor = UnityEngine.Random.Range(0f, 1f);
                        weight *= factor;
                    }

                    weights[i][j][k] = weight;
                }
            }
        }

        // When no weight entered a mutation branch, the whole pass runs again, so a call returns
        // only after at least one weight went through one.
        if (!mut)
            Mutate(mutationRate);
    }

	public void AddFitness(float fit)
	{
			// The sum is rounded to one decimal place each time, e.g. 2.34 plus 0.5 gives 2.8.
			fitness = (float) Math.Round (fit + fitness, 1);
	}

	public void SetFitness(float fit)
	{
		fitness = fit;
	}

    public float GetFitness() {

        return fitness;
    }

	public NeuralNetwork GetNeuralNetwork()
	{
		return this;
	}

	/// <summary>
	/// Orders by fitness ascending, and a null other counts as smaller than this network.
	/// </summary>
	public int CompareTo(NeuralNetwork other)
	{
		if (other == null)
			return 1;

		if (fitness > other.fitness)
			return 1;
		else if (fitness < other.fitness)
			return -1;
		else
			return 0;

	}

	/// <summary>
	/// Writes the given network rather than this one: its layer count and sizes, then each weight
	/// dimension's length followed by its values, under keys built from the indices.
	/// </summary>
	public  void SaveNeuralNetwork(NeuralNetwork other)
	{
		// Flag that LoadNeuralNetwork reads to tell whether anything has been saved.
		PlayerPrefs.SetInt("FirstSave", 1);
		PlayerPrefs.SetInt("NNLayers", other.layers.Length);
		for (int i = 0; i < other.layers.Length; i++)
		{
			PlayerPrefs.SetInt("NNLayer" + i, other.layers[i]);
		}
		PlayerPrefs.SetInt("NNWeightsLenth", other.weights.Length);
		for (int i = 0; i < other.weights.Length; i++)
		{
			PlayerPrefs.SetInt("NNWeightsLenthi" + i, other.weights[i].Length);

			for (int j = 0; j < other.weights[i].Length; j++)
			{
				PlayerPrefs.SetInt("NNWeightsLenthi" + i + "j" + j, other.weights[i][j].Length);
				for (int k = 0; k < other.weights[i][j].Length; k++)
				{
					PlayerPrefs.SetFloat("NNWeightsLenthi" + i + "j" + j+ "k" + k, other.weights[i][j][k]);

				}
			} 
		}
	}

	public NeuralNetwork LoadNeuralNetwork()
	{
		// Returns null until SaveNeuralNetwork has run at least once.
		if (PlayerPrefs.GetInt("FirstSave",0) == 0)
		{
			return null;
		}
		NeuralNetwork newNeuralnetWork;
		int[] layersL = new int[PlayerPrefs.GetInt("NNLayers")];
		for (int i = 0; i < layersL.Length; i++)
		{
			layersL[i] = PlayerPrefs.GetInt("NNLayer" + i);
		}
		// The constructor fills random weights, which the saved values then overwrite.
		newNeuralnetWork = new NeuralNetwork(layersL);

		float[][][] weightsL = new float[PlayerPrefs.GetInt("NNWeightsLenth")][][];
		for (int i = 0; i < weightsL.Length; i++)
		{
			weightsL[i] = new float[PlayerPrefs.GetInt("NNWeightsLenthi" + i)][];
			for (int j = 0; j < weightsL[i].Length; j++)
			{
				weightsL[i][j] = new float[PlayerPrefs.GetInt("NNWeightsLenthi" + i + "j" + j)];
				for (int k = 0; k < weightsL[i][j].Length; k++)
				{
					weightsL[i][j][k] = PlayerPrefs.GetFloat("NNWeightsLenthi" + i + "j" + j + "k" + k);
				}    
				} 
			}
		// Works only when the stored weight shape fits the layer sizes just loaded, since
		// CopyWeights walks the new network's shape.
		newNeuralnetWork.CopyWeights (weightsL);
		return newNeuralnetWork;
	}
 }
