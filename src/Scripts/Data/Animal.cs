/*
 * Holds one creature in a biome: its per-biome id, gender, view variation and start position, plus
 * a unique id taken from a static counter. The constructor picks the view variation. Passing 0
 * picks a random variation from 1 to the biome's count. Female herbivores with variation 1 are
 * then remapped to 101, and female humans are offset by 100.
 */
using System;
using UnityEngine;

namespace Scripts.Data
{
    public class Animal
    {
        /// <summary>
        /// Shared by all animals and never reset, so uniqueId grows across biomes for the life of
        /// the process.
        /// </summary>
        private static int nextUniqueId = 1;

        private int _uniqueId;
        public int uniqueId { get { return _uniqueId; } }

        private Biome _biome;
        private EGender _eGender;
        private int _id;
        private Vector2 _startPosition;
        private int _viewVariationId = 1;

        public Animal(Biome biome, int id, EGender eGender = EGender.NONE, int viewVariationId = 0)
        {
            _id = id;
            _biome = biome;
            _eGender = eGender;

            if (viewVariationId == 0)
            {
                // Integer Random.Range excludes the upper bound, so a count of 5 yields 0 to 4,
                // which becomes variation 1 to 5.
                _viewVariationId = UnityEngine.Random.Range(0, biome.viewVariationCount) + 1;
            }
            else
            {
                _viewVariationId = viewVariationId;
            }

            if (_biome.eBiome == EBiome.HERBIVORE && _viewVariationId == 1 && _eGender == EGender.FEMALE)
            {
                _viewVariationId = 101;
            }

            if (_biome.eBiome == EBiome.HUMAN && _eGender == EGender.FEMALE)
            {
                // For example, a female human with variation 3 becomes 103.
                _viewVariationId += 100;
            }

            _uniqueId = nextUniqueId;
            nextUniqueId++;
        }

        public Biome biome { get { return _biome; } }
        public EGender eGender { get { return _eGender; } }
        public int viewVariationId { get { return _viewVariationId; } }

        public int id
        {
            get
            {
                return _id;
            }
        }

        public Vector2 startPosition
        {
            get
            {
                return _startPosition;
            }
        }

        public void SetStartPosition(Vector2 pos)
        {
            _startPosition = pos;
        }
    }
}
